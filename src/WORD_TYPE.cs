/// <summary>The words shown over the board; the numbers index the word sprites and sounds.</summary>
public enum WORD_TYPE
{
	GOOD,
	GREAT,
	FANTASTIC,
	PERFECT,
	AWESOME,
	CRAZY,
	SHUFFLE,
	BONUS
}
