/*
 * Jar panel that shows a colored syrup level and a blast. Reset restores full visibility,
 * durability 3, and the tint and blast sprites for colorIndex, then calls SetSprite to size the
 * syrup from durability. ShowBlast swaps the front and back sprites to their second variants and
 * runs CoShowBlast, which switches the syrup to another sprite, fades the jar parts out and fades
 * the blast in, then out.
 */
using UnityEngine;
using System.Collections;
using BMCommon;

public class JamJar : Panel
{
	public SpriteRenderer fg;
	public SpriteRenderer bg;
	public SpriteRenderer[] blasts;
	public GameObject blast;
	public GameObject mask;
	public tk2dSlicedSprite sprite;
	public Sprite[] fgSprites;
	public Sprite[] bgSprites;
	public Sprite[] blastSprites;

    private int colorIndex;
    /// <summary>
    /// Tints indexed by colorIndex; there are six, so only indices 0 to 5 work.
    /// </summary>
    private Color[] colors = {
        new Color(253/255f, 47/255f, 82/255f, 1), 
        new Color(255/255f, 216/255f, 0/255f, 1),
        new Color(83/255f, 247/255f, 0/255f, 1),
        new Color(48/255f, 141/255f, 255/255f, 1),
        new Color(223/255f, 0/255f, 237/255f, 1),
        new Color(255/255f, 126/255f, 0/255f, 1)
    };
    private int durability;

	public int Durability
	{
		get { return durability; }
		set
		{
			if (value != durability) {
                // Clamped at zero; unlike LavaCake this setter does not redraw, so SetSprite must
                // be called after changing it.
                durability = Mathf.Max(0, value);
			}
		}
	}

	public void Reset(int _colorIndex)
	{
		fg.gameObject.FadeIn(0f, 1f);
		bg.gameObject.FadeIn(0f, 1f);
		blast.SetActive(false);
		blast.transform.localPosition = new Vector3(0f, 0f, -2f);
		mask.SetActive(true);
		Durability = 3;

// set jam jar visual
		colorIndex	= _colorIndex;
		sprite.color = colors[colorIndex];
		sprite.spriteName = "block_candyjar_syrup";
		sprite.SetBorder(0f, 0.413f, 0f, 0.587f);

		// Exactly three blast renderers are set, so blasts needs at least three entries.
		for (int i = 0; i < 3; i++) {
			blasts[i].sprite = blastSprites[colorIndex];
		}

		SetSprite();

		sprite.gameObject.FadeIn(0f, 1f);
    }

	public void SetSprite()
	{
        // Fill level counts spent durability: 3 gives level 0 and a 23-unit-tall syrup, 2 gives
        // 40, and 1 or 0 give 60.
        int fillLevel = Mathf.Max(0, 3 - Durability);
        fg.sprite = fgSprites[0];
        bg.sprite = bgSprites[0];
        sprite.dimensions = new Vector2(60f, GetAmount(fillLevel));
    }

    public void ShowBlast()
    {
		fg.sprite = fgSprites[1];
		bg.sprite = bgSprites[1];

		StartCoroutine("CoShowBlast");
    }

	IEnumerator CoShowBlast()
	{
		blast.FadeOutRecursively(0.1f);

		yield return new WaitForSeconds(0.1f);

		blast.SetActive(true);
		mask.SetActive(false);
		sprite.spriteName = "block_candyjar_fat_syrub";
		// Borders are cleared because this sprite is drawn at a fixed 61 by 66 instead of the
		// sliced syrup height.
		sprite.SetBorder(0f, 0f, 0f, 0f);
		sprite.dimensions = new Vector2(61f, 66f);
		
		sprite.gameObject.FadeOut(0.1f);
		fg.gameObject.FadeOut(0.1f);
		bg.gameObject.FadeOut(0.1f);
		blast.FadeInRecursively(0.1f);

		yield return new WaitForSeconds(0.1f);

		blast.FadeOutRecursively(0.1f);
	}

	float GetAmount(int fillLevel)
    {
        float result = 60f;
        switch (fillLevel)
        {
            case 0: result = 23f;
                break;
            case 1: result = 40f;
                break;
            case 2: result = 60f;
                break;
        }
        return result;
    }
}
