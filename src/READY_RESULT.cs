/// <summary>How a ready popup closes: closed, or Play pressed.</summary>
public enum READY_RESULT
{
	CLOSE,
	PLAY
}
