/*
 * Scales a target transform down on press and back up on release. The change is an elastic tween
 * when tweenDuration is positive and instant otherwise. OnEnable hooks the press handler to the
 * tk2dUIItem. The release handler goes on OnRelease or OnUp depending on the serialized flag.
 * OnDisable reads the same flag to unhook, so the flag should stay the same while the component is
 * enabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class DKButtonTween : tk2dUIBaseItemControl {
	
	//拡大縮小したいターゲットオブジェクト
	public Transform target;	
	
	//縮小後のスケール値
	public Vector3 onDownScale = new Vector3(0.9f, 0.9f, 0.9f);
	
	//アニメーションの時間
	public float tweenDuration = 1.3f;
	
	//拡大後のスケール値
	private Vector3 onUpScale;
	
	//押した時、ボタンアップでスケール変化するように設定すると以下を使いましょう
	[SerializeField]
	private bool useOnReleaseInsteadOfOnUp;
	public bool UseOnReleaseInsteadOfOnUp { get { return useOnReleaseInsteadOfOnUp; } }
	
	private Vector3 tweenTargetScale = Vector3.one;
	private bool internalTweenInProgress = false;
	
	void Awake() {
		if(target == null)	target = transform;
		
		// The resting scale is captured once here, so OnEnable and every release return to the
		// scale the target had at Awake.
		onUpScale = target.localScale;
	}

	void OnEnable() {
		if(uiItem) {
			uiItem.OnDown += ButtonDown;
			if(useOnReleaseInsteadOfOnUp) {
				uiItem.OnRelease += ButtonUp;
			}
			else {
				uiItem.OnUp += ButtonUp;
			}
		}
		
		internalTweenInProgress = false;
		target.localScale = onUpScale;
	}
	
	void OnDisable() {
		if(uiItem) {
			uiItem.OnDown -= ButtonDown;
			if(useOnReleaseInsteadOfOnUp) {
				uiItem.OnRelease -= ButtonUp;
			}
			else {
				uiItem.OnUp -= ButtonUp;
			}
		}
	}
	
	void ButtonDown() {
		if(tweenDuration <= 0f) {
			target.localScale = onDownScale;
		}
		else {
			// Snapping to the resting scale first makes every press start from full size, even if
			// a release tween was still running.
			target.localScale = onUpScale;
			
			tweenTargetScale = onDownScale;
			if(internalTweenInProgress == false) {
				TweenButton();
				internalTweenInProgress = true;
			}
			else {
				// Tweens use the object's name as their id, so Complete jumps the running one to
				// its end before the new tween starts.
				HOTween.Complete(gameObject.name);
				TweenButton();
				internalTweenInProgress = true;
			}
		}
	}
	
	void ButtonUp() {
		if(tweenDuration <= 0f) {
			target.localScale = onUpScale;
		}
		else {
			tweenTargetScale = onUpScale;
			if(internalTweenInProgress == false) {
				TweenButton();
				internalTweenInProgress = true;
			}
			else {
				HOTween.Complete(gameObject.name);
				TweenButton();
				internalTweenInProgress = true;
			}
		}
	}
	
	void TweenButton() {
		TweenParms sParms = new TweenParms();
		sParms.Prop("localScale", tweenTargetScale);
		sParms.Id(gameObject.name);
		sParms.Ease(EaseType.EaseOutElastic, 1.2f, 0.15f);
		sParms.OnComplete(OnCompleteTween);
		HOTween.To(target, tweenDuration, sParms);
	}
	
	void OnCompleteTween() {
		internalTweenInProgress = false;
	}
	
	//****************************************************************//
	//	インスペクタ上でtk2dUIItemの設定も行いたい場合はこれを使いましょう
	public void InternalSetUseOnReleaseInsteadOfOnUp(bool state) {
		useOnReleaseInsteadOfOnUp = state;
	}
}
