/// <summary>The level the fail popup tells of.</summary>
public class FailInfo
{
	public Data.Level level;
}
