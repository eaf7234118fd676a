/// <summary>A mystery hat piece on the board; TotalCount is how many are there.</summary>
public class Mystery : Block
{
	public static int TotalCount { get; private set; }

	void OnEnable() { TotalCount++; }

	void OnDisable() { TotalCount--; }
}
