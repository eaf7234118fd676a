/// <summary>The states of a game on the board.</summary>
public enum JMF_GAMESTATE
{
	READY,
	PLAY,
	PAUSE,
	BONUS,
	GAMEOVER
}
