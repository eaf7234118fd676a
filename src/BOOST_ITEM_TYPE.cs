/// <summary>The boosters of the ready popup; lower-case names are wallet ids.</summary>
public enum BOOST_ITEM_TYPE
{
	BOMB_LOLLIPOP,
	RAINBOW,
	EXTRA_MOVE
}
