/// <summary>The items of the calendar and the quest rewards; the numbers are those of the reward
/// tables, and the lower-case names are wallet ids.</summary>
public enum CALENDAR_ITEM_TYPE
{
	HAMMER,
	HONEY_BRUSH,
	HONEY_STICK,
	MAGIC_WAND,
	MYSTIC_POWDER,
	CHANGE_LOLLIPOP,
	RAINBOW,
	EXTRA_MOVE,
	BOMB_LOLLIPOP,
	COIN
}
