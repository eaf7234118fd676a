/// <summary>The jewel colours; the lower-case names name their effects ("Crash_red").</summary>
public enum COLOR_TYPE
{
	RED,
	YELLOW,
	GREEN,
	BLUE,
	PURPLE,
	ORANGE
}
