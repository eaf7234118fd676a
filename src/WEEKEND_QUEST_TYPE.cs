/// <summary>The layouts of the weekend quest popup: the current quest alone (the map says UNIT),
/// or all of them.</summary>
public enum WEEKEND_QUEST_TYPE
{
	INDIVIDUAL,
	UNIT = INDIVIDUAL,
	ALL
}
