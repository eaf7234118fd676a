/// <summary>The items of the play screen.</summary>
public enum GAME_ITEM
{
	HAMMER,
	HONEY_BRUSH,
	HONEY_STICK,
	MAGIC_WAND,
	CHANGE_LOLLIPOP,
	MYSTIC_POWDER
}
