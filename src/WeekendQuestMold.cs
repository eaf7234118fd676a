/*
 * Renders one weekend quest card with its two rewards and a state set by comparing the quest's
 * index with the current quest number. A later quest is locked, an equal one is in progress, and
 * an earlier one is cleared. Only the in-progress card shows the collect icon, the count against
 * the quest quantity and a progress bar with a bee marker.
 */
using UnityEngine;

public class WeekendQuestMold : MonoBehaviour {

	public GameObject unlock;
	public GameObject locked;
	public GameObject clear;
	public WeekendQuestItem[] rewards;

	public GameObject collectRoot;
	public tk2dBaseSprite collectIcon;
	public tk2dTextMesh collectCount;

	public tk2dSlicedSprite progressFg;
	public Transform progressBee;

	Data.WeekendQuest quest;
	float border = 5f / 15f;

	public void Reset(Data.WeekendQuest _quest, string collectSpriteName)
	{
		quest = _quest;
		for(int i = 0; i < 2; i++)
			rewards[i].Reset(CalendarCell.GetItemSpriteName((CALENDAR_ITEM_TYPE)quest.rewardItems[i].typeNumber), quest.rewardItems[i].rewardCount, "{0}", Vector3.one);

		if(quest.index > QuestHelper.GetQuestNumber())
		{
			clear.SetActive(false);
			locked.SetActive(true);
			unlock.SetActive(false);
		}
		else if(quest.index == QuestHelper.GetQuestNumber())
		{
			clear.SetActive(false);
			locked.SetActive(false);
			unlock.SetActive(true);
			SetProgress(collectSpriteName);
		}
		else
		{
			clear.SetActive(true);
			locked.SetActive(false);
			unlock.SetActive(false);
		}
	}

	void SetProgress(string collectSpriteName)
	{
		collectIcon.spriteName = collectSpriteName;
		collectCount.text = string.Format("{0}/{1}", QuestHelper.GetCollectCount(), quest.quantity);
		collectCount.Commit();

		// Places the collect icon left of the centered count text: half the rendered text width to
		// the left, plus 0.35.
		float collectIconX = collectCount.GetComponent<Renderer>().bounds.size.x * -0.5f + 0.35f;
		collectRoot.transform.localPosition = new Vector3(collectIconX, -0.4f, 0f);

		// The collected fraction scales bar width to at most 115 and bee x to at most 2.26, both
		// clamped at zero. 30 of 60 gives width 57.5 and the bee at 1.13.
		float percent = QuestHelper.GetCollectCount() * 1f / quest.quantity * 1f;
		float progressFgWidth = 115f * percent;
		float progressBeeX = 2.26f * percent;

		progressFgWidth = Mathf.Min(115f, progressFgWidth);
		progressFgWidth = Mathf.Max(0f, progressFgWidth);

		progressBeeX = Mathf.Min(2.26f, progressBeeX);
		progressBeeX = Mathf.Max(0f, progressBeeX);

		// Below width 15 the left border shrinks with the width (width/45). Width 15 would give
		// 1/3, equal to border, so the left border grows without a jump. The right border appears
		// only from width 30.
		if(progressFgWidth < 15f)
		{
			progressFg.borderLeft = progressFgWidth / 45f;
			progressFg.borderRight = 0f;
		}
		else if(progressFgWidth < 30f)
		{
			progressFg.borderLeft = border;
			progressFg.borderRight = 0f;
		}
		else
		{
			progressFg.borderLeft = border;
			progressFg.borderRight = border;
		}
		
		
		progressBee.transform.localPosition = new Vector3(progressBeeX, 0.08f, -2f);
		progressFg.dimensions = new Vector2(progressFgWidth, 21f);
	}
}
