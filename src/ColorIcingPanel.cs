/// <summary>The visual of a colour icing panel; TotalCount is how many are on the board.</summary>
public class ColorIcingPanel : Panel
{
	public static int TotalCount { get; private set; }

	void OnEnable() { TotalCount++; }

	void OnDisable() { TotalCount--; }
}
