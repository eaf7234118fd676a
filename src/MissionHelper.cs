using UnityEngine;

/// <summary>The goal icons of the level popups, and the layout of their goal slots.</summary>
public static class MissionHelper
{
	public static string GetBlockerSpriteName(BLOCKER_TYPE type) { return "icon_goal_" + type.ToString().ToLower(); }

	public static string GetJewelSpriteName(int colorIndex) { return "icon_goal_" + ((COLOR_TYPE)colorIndex).ToString().ToLower(); }

	public static string GetTreasureSpriteName(TREASURE_TYPE type) { return "icon_goal_" + type.ToString().ToLower(); }

	/// <summary>The icon of a special jewel; the callers pass no owner and no colour.</summary>
	public static string GetSpecialJewelSpriteName(SJ_COMBINE_TYPE type, object owner = null, int colorIndex = -1)
	{
		return "icon_goal_" + type.ToString().ToLower();
	}

	/// <summary>Shows the first count slots centred in a row, spacing apart, and hides the rest.</summary>
	public static void SetMissionPosition(GameObject[] missions, int count, float spacing = 2f)
	{
		for (int i = 0; i < missions.Length; i++)
		{
			missions[i].SetActive(i < count);
			if (i >= count) continue;
			var p = missions[i].transform.localPosition;
			p.x = (i - (count - 1) * 0.5f) * spacing;
			missions[i].transform.localPosition = p;
		}
	}
}
