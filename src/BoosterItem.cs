using PriveLio;
using UnityEngine;

/// <summary>A booster slot of the ready popup: locked or open, and on when the player takes it
/// into the game (one is spent at Play).</summary>
public class BoosterItem : MonoBehaviour
{
	public tk2dSprite icon;
	public tk2dTextMesh countText;
	public GameObject check;
	public GameObject lockIcon;
	public GameObject freeBadge;

	public bool isOn;
	public BOOST_ITEM_TYPE type { get; set; }

	bool unlocked;

	public bool IsOpened() { return unlocked; }

	public void UpdateBooster(bool unlocked)
	{
		this.unlocked = unlocked;
		lockIcon.SetActive(!unlocked);
		icon.gameObject.SetActive(unlocked);
		freeBadge.SetActive(false);
		if (!unlocked) return;
		icon.spriteName = "icon_ready_" + type.ToString().ToLower();
		countText.text = Wallet.GetItemCount(type.ToString().ToLower()).ToString();
		countText.Commit();
	}

	public void SetUI(bool selected)
	{
		isOn = selected;
		check.SetActive(selected);
	}

	/// <summary>An open slot with the booster held turns on or off.</summary>
	public void OnClickButton(tk2dUIItem item)
	{
		if (!unlocked || Wallet.GetItemCount(type.ToString().ToLower()) <= 0) return;
		BMSoundHelper.Play("button_click");
		SetUI(!isOn);
	}

	/// <summary>Marks the slot's booster as the free one a video gave.</summary>
	public void SetRewardBooster() { freeBadge.SetActive(true); }
}
