/*
 * Pooled fragment whose sprite is picked from sprites by color index.
 */
using UnityEngine;

public class Fragments : BMRecycler
{
	public SpriteRenderer sprite;
	public Sprite[] sprites;
	
	public void SetSprite(int colorIndex)
	{
		sprite.sprite = sprites[colorIndex];
	}
}
