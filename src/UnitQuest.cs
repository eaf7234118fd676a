/*
 * Fills two reward slots for the weekend quest selected by QuestHelper's quest number, mapping
 * each reward type to a sprite name and scale; rewards needs at least two entries.
 */
using UnityEngine;

public class UnitQuest : MonoBehaviour {

	public WeekendQuestItem[] rewards;

	public void Reset(Data.WeekendEvent weekendEvent)
	{
		Data.WeekendQuest quest = weekendEvent.quests[QuestHelper.GetQuestNumber()];
		for(int i = 0; i < 2; i++)
		{
			rewards[i].Reset(CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber), quest.rewardItems[i].rewardCount, "{0}", CalendarCell.GetItemSpriteScale((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber));
		}
	}
}
