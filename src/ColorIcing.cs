/*
 * Idle animation that, while enabled, shows sprites[0] for 1.5 s and then sprites[1] for 0.2 s in
 * an endless loop. It starts on enable and stops on disable or when StopAnimationStardustIdle is
 * called.
 */
using UnityEngine;
using System.Collections;

public class ColorIcing : MonoBehaviour {
	
	public Sprite[] sprites;
	private SpriteRenderer spriteRenderer;
	
	void OnEnable() {
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		
		// Started by name so that the string-based StopCoroutine calls can end it.
		StartCoroutine("CoAnimationIdle");
	}
	
	void OnDisable() {
		StopCoroutine("CoAnimationIdle");
	}
	
	public void StopAnimationStardustIdle() {
		StopCoroutine("CoAnimationIdle");
	}
	
	private IEnumerator CoAnimationIdle() {
		while (true) {
			spriteRenderer.sprite = sprites[0];
			yield return new WaitForSeconds(1.5f);
			spriteRenderer.sprite = sprites[1];
			yield return new WaitForSeconds(0.2f);
		}
	}
}
