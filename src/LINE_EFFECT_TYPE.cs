/// <summary>The size of a line effect.</summary>
public enum LINE_EFFECT_TYPE
{
	NORMAL,
	BIG,
	SMALL
}
