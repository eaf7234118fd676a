/// <summary>What the clear popup shows: the level, its grade before and now, and the score.</summary>
public class ClearInfo
{
	public Data.Level level;
	public int levelNumber;
	public string fromScene;
	public int prevGrade;
	public int currGrade;
	public int score;
}
