using UnityEngine;

/// <summary>The three quests of a weekend event side by side.</summary>
public class AllQuest : MonoBehaviour
{
	public WeekendQuestMold[] molds;

	public void Reset(Data.WeekendEvent weekendEvent)
	{
		var block = weekendEvent.collectBlocks[0];
		for (int i = 0; i < weekendEvent.quests.Length; i++)
			molds[i].Reset(weekendEvent.quests[i], QuestHelper.GetSpriteName(block.blockNumber, block.color));
	}
}
