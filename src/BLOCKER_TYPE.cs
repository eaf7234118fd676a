/// <summary>The blockers a level spawns and counts; END is their number.</summary>
public enum BLOCKER_TYPE
{
	ABSORBER,
	DOUBLE_LIFE,
	SPREADER,
	INCREASER,
	END
}
