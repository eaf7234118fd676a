/*
 * Pooled cake whose visible candies grow as durability drops, playing a sound and a particle burst
 * whenever any are shown.
 */
using UnityEngine;

public class LavaCake : BMRecycler
{
	public GameObject[] candies;
	public GameObject particlePos;

	private int durability;

	public int Durability
	{
		get { return durability; }
		set
		{
			if (value != durability) {
                durability = Mathf.Max(0, value);
                SetSprite();
			}
		}
	}

	public void SetSprite()
	{
		// Durability 4 shows no candies, 3 shows one, and 0 shows four; a set to the current value
		// skips this redraw.
		int fillLevel = Mathf.Max(0, 4 - durability);

		for (int i = 0, iMax = candies.Length; i < iMax; ++i) {
			if (i < fillLevel) {
				candies[i].SetActive(true);
			} else {
				candies[i].SetActive(false);
			}
		}

		if (fillLevel > 0) {
			BMSoundHelper.Play("candytree1");

			BlockCrash crash = BMPool.GetItem<BlockCrash>("BlockCrash");
			
			crash.ShowEffectCandyTree(particlePos.transform.position);
		}
	}
}
