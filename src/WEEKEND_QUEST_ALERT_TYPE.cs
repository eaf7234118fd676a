/// <summary>The weekend alert: a quest completed (the map says QUEST_COMPLETE), or the progress.</summary>
public enum WEEKEND_QUEST_ALERT_TYPE
{
	COMPLETE,
	QUEST_COMPLETE = COMPLETE,
	PROGRESS
}
