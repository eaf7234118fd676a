/*
 * Pooled reward chest with idle, opening and opened child objects. Init picks the sprite names for
 * a JEWELBOX_TYPE and resets to idle; CoOpenJewelBox then steps through opening and opened on a
 * timer.
 */
using UnityEngine;
using System.Collections;

public enum JEWELBOX_TYPE: int
{
	DEFAULT = 0,
	SILVER = 1,
	GOLD = 2,
	PLATINUM = 3
}

public class JewelBox : BMRecycler
{
	public GameObject jewelBoxIdle;
	public GameObject jewelBoxOpening;
	public GameObject jewelBoxOpened;

	public tk2dSprite idleBox;
	public tk2dSprite openingBox;
	public tk2dSprite openedBox;
	
	/// <summary>
	/// Indexed by the JEWELBOX_TYPE value, so the order must follow the enum from 0 to 3.
	/// </summary>
	string[] boxSprites = {
		"icon_box",
		"object_chest_silver",
		"object_chest_gold",
		"object_chest_platinum"
	};

	/// <summary>
	/// Returns the box to its idle state. The opened sprite is the same name plus "_open". DEFAULT is
	/// drawn at scale 1 and every other type at 0.65.
	/// </summary>
	public void Init(JEWELBOX_TYPE type)
	{
		jewelBoxIdle.SetActive(true);
		jewelBoxOpening.SetActive(false);
		jewelBoxOpened.SetActive(false);

		idleBox.spriteName		= boxSprites[(int)type];
		openingBox.spriteName	= boxSprites[(int)type];
		openedBox.spriteName	= boxSprites[(int)type] + "_open";
		
		if (type == JEWELBOX_TYPE.DEFAULT) {
			idleBox.scale		= Vector3.one;
			openingBox.scale	= Vector3.one;
			openedBox.scale		= Vector3.one;
		}
		else {
			idleBox.scale		= Vector3.one * 0.65f;
			openingBox.scale	= Vector3.one * 0.65f;
			openedBox.scale		= Vector3.one * 0.65f;
		}
	}
	
	/// <summary>
	/// Opening shows for 1.2 seconds with the reward sound at 0.33, then the opened box for 2
	/// seconds, and then the object's active state is set to finishActive, so the default false
	/// hides it.
	/// </summary>
	public IEnumerator CoOpenJewelBox(bool finishActive = false)
	{
		jewelBoxIdle.SetActive(false);
		jewelBoxOpening.SetActive(true);

		yield return new WaitForSeconds(0.33f);

		BMSoundHelper.Play("episode_clear_reward");

		yield return new WaitForSeconds(0.87f);

		jewelBoxOpening.SetActive(false);
		jewelBoxOpened.SetActive(true);

		yield return new WaitForSeconds(2f);

		gameObject.SetActive(finishActive);
	}
}
