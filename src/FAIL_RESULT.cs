/// <summary>How a fail popup closes. Closing goes back to the map, which moves the marker (MOVE);
/// REPLAY opens the level again.</summary>
public enum FAIL_RESULT
{
	CLOSE,
	REPLAY,
	MOVE = CLOSE
}
