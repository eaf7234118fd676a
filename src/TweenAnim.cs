/*
 * Plays one tween of local position, rotation or scale toward targetValue, once at Start. It waits
 * delay seconds, runs for duration seconds, and loops endlessly when isLoop is set.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class TweenAnim : MonoBehaviour {

	public enum TweenType {
		Position, Rotation, Scale
	}

	public TweenType tweenType = TweenType.Position;
	public EaseType ease = EaseType.Linear;
	public Vector3 targetValue = Vector3.zero;
	public bool isLoop = false;
	public float delay = 0.5f, duration = 1f;

	void Start () {
		TweenParms tp = new TweenParms();
		switch (tweenType) {
			case TweenType.Position:
				tp.Prop("localPosition", targetValue).Ease(ease);
				break;

			case TweenType.Rotation:
				// Rotation treats targetValue as Euler angles, and Beyond360 keeps values past 360
				// as extra turns.
				tp.Prop("localRotation", new PlugQuaternion(targetValue, ease, false).Beyond360());
				break;

			case TweenType.Scale:
				tp.Prop("localScale", targetValue).Ease(ease);
				break;
		}

		if (isLoop) {
			tp.Loops(-1);
		}
		tp.Delay(delay);

		HOTween.To(transform, duration, tp);
	}
}
