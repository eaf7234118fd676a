/*
 * Shows one day of the daily calendar: Set looks up the reward's sprite and scale with the two
 * static helpers, writes the count, and turns on the received check and the today marker, which
 * CalendarPopupHandler gives as days before the saved index and the due day.
 */
using UnityEngine;

/// <summary>One day of the calendar: its reward, and whether it was received or is today's.</summary>
public class CalendarCell : MonoBehaviour
{
	public tk2dSprite icon;
	public tk2dTextMesh count;
	public GameObject check;
	public GameObject today;

	public static string GetItemSpriteName(CALENDAR_ITEM_TYPE type)
	{
		switch (type)
		{
			case CALENDAR_ITEM_TYPE.HAMMER: return "item_hammer";
			case CALENDAR_ITEM_TYPE.HONEY_BRUSH: return "item_honey_w";
			case CALENDAR_ITEM_TYPE.HONEY_STICK: return "item_honey_h";
			case CALENDAR_ITEM_TYPE.MAGIC_WAND: return "item_magic";
			case CALENDAR_ITEM_TYPE.MYSTIC_POWDER: return "item_shovel";
			case CALENDAR_ITEM_TYPE.CHANGE_LOLLIPOP: return "item_transform";
			case CALENDAR_ITEM_TYPE.RAINBOW: return "rainbow";
			case CALENDAR_ITEM_TYPE.EXTRA_MOVE: return "icon_ready_move";
			case CALENDAR_ITEM_TYPE.BOMB_LOLLIPOP: return "icon_ready_dia";
			// COIN and any number outside the listed items fall here and show the coin sprite.
			default: return "store_coin2";
		}
	}

	/// <summary>Coins show full size, items a little smaller.</summary>
	public static Vector3 GetItemSpriteScale(CALENDAR_ITEM_TYPE type)
	{
		return type == CALENDAR_ITEM_TYPE.COIN ? Vector3.one : Vector3.one * 0.8f;
	}

	public void Set(CALENDAR_ITEM_TYPE type, int rewardCount, bool received, bool isToday)
	{
		icon.spriteName = GetItemSpriteName(type);
		icon.scale = GetItemSpriteScale(type);
		// A 500-coin day shows "500"; three hammers show "x3".
		count.text = type == CALENDAR_ITEM_TYPE.COIN ? rewardCount.ToString() : "x" + rewardCount;
		count.Commit();
		check.SetActive(received);
		today.SetActive(isToday);
	}
}
