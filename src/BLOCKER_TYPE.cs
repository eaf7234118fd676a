/// <summary>The blockers a level spawns and counts (the jam jar absorbs effects); END is their
/// number.</summary>
public enum BLOCKER_TYPE
{
	JAM_JAR,
	DOUBLE_LIFE,
	SPREADER,
	INCREASER,
	END
}
