global using RIBBON_TYPE = RibbonInfo.RIBBON_TYPE;

/// <summary>What the ribbon popup shows: a level's goals, or the clear.</summary>
public class RibbonInfo
{
	public enum RIBBON_TYPE
	{
		MISSION,
		COMPLETE
	}

	public RIBBON_TYPE type;
	public Data.Level level;
}
