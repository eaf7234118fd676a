/*
 * Spins the object one full turn backward around z every 20 s, forever, while it is enabled. Any
 * earlier tween is killed on enable and again on disable.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class Shining : MonoBehaviour {

	private Tweener tweener;

	void OnEnable() {
		if (tweener != null && !tweener.destroyed) {
			tweener.Kill();
		}
		
		TweenParms tp = new TweenParms();
		// Beyond360 makes the -360 target count as a full turn instead of no rotation.
		tp.Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, -360), EaseType.Linear, false).Beyond360());
		tp.Loops(-1, LoopType.Restart);
		tweener = HOTween.To(transform, 20f, tp);
	}
	
	void OnDisable () {
		if (tweener != null && !tweener.destroyed) {
			tweener.Kill();
			tweener = null;
		}
	}
}
