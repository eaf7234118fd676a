/// <summary>The visual of a cage panel; TotalCount is how many are on the board.</summary>
public class CagePanel : Panel
{
	public static int TotalCount { get; private set; }

	void OnEnable() { TotalCount++; }

	void OnDisable() { TotalCount--; }
}
