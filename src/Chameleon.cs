/*
 * Block whose sprite is picked from sprites by index. Reset restores defaultIndex, and the static
 * TotalCount tracks how many instances are enabled.
 */
using UnityEngine;

public class Chameleon : Block {

	public static int TotalCount {
		get;
		private set;
	}

	public int defaultIndex = 0;
	public Sprite[] sprites = null;

	public int NextIndex {
		get;
		set;
	}

	private SpriteRenderer spriteRenderer;

	void OnEnable() {
		TotalCount++;
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	void OnDisable() {
		TotalCount--;
	}

	public override void Reset() {
		base.Reset();
		ChangeColor(defaultIndex);
	}

	/// <summary>
	/// spriteRenderer is cached in OnEnable, so the object must have been enabled at least once
	/// before this is called.
	/// </summary>
	public void ChangeColor(int index) {
		spriteRenderer.sprite = sprites[index];
	}
}
