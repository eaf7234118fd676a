/// <summary>The special jewels and their combinations; Rainbow is the five-colour jewel, and END
/// is their number.</summary>
public enum SJ_COMBINE_TYPE
{
	LINE_H,
	LINE_V,
	BOMB,
	LINE_LINE,
	LINE_BOMB,
	BOMB_BOMB,
	BUTTERFLY,
	FIVE_COLOR,
	Rainbow = FIVE_COLOR,
	RAINBOW_LINE,
	RAINBOW_BOMB,
	RAINBOW_RAINBOW,
	BUTTERFLY_LINE,
	BUTTERFLY_BOMB,
	BUTTERFLY_BUTTERFLY,
	END
}
