/// <summary>The visual of a snowman panel; TotalCount is how many are on the board.</summary>
public class SnowmanPanel : Panel
{
	public static int TotalCount { get; private set; }

	void OnEnable() { TotalCount++; }

	void OnDisable() { TotalCount--; }
}
