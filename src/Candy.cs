using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Candyオブジェクトにアタッチして使うクラス
/// </summary>
public class Candy : MonoBehaviour {

	// ツイーン
	Tweener tweener;

	// ツイーンの生成
	void OnEnable() {
		// ツイーン中の場合
		if(tweener != null && ! tweener.destroyed) {
			// ツイーンを停め
			tweener.Kill();
		}

		// スケールを初期化
		transform.localScale = Vector3.zero;

		// ツイーンパラメタ
		TweenParms tParms = new TweenParms()
			.Prop("localScale", Vector3.one)
				.Ease(EaseType.EaseOutBounce);

		// ツイーン
		tweener = HOTween.To(transform, 0.5f, tParms);
	}

	// ツイーンのキャンセル
	void OnDisable() {
		// ツイーン中の場合
		if(tweener != null && ! tweener.destroyed) {
			// ツイーンを停める
			tweener.Kill();
			// Clearing the reference lets the next OnEnable skip the kill check and restart the
			// pop-in from zero scale.
			tweener = null;
		}
	}

}
