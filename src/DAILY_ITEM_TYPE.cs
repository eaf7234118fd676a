/// <summary>What a daily cell holds; a COIN cell shows the bare number.</summary>
public enum DAILY_ITEM_TYPE
{
	COIN = 0,
	HONEY_BRUSH,
	HONEY_STICK,
	EXTRA_MOVE,
	HAMMER
}
