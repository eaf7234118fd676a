/// <summary>Why a game ended without a win.</summary>
public enum GAMEOVER_REASON
{
	NONE,
	MOVE,
	TIMEBOMB,
	QUIT
}
