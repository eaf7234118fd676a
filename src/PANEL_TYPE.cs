/// <summary>The bottom panel of the clear popup: none, rate, or share.</summary>
public enum PANEL_TYPE
{
	NONE,
	RATE,
	SHARE
}
