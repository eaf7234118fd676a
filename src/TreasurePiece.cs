/// <summary>A treasure that is collected when it falls to the bottom of the board.</summary>
public abstract class TreasurePiece : PieceDefinition
{
	public abstract TREASURE_TYPE Type { get; }

	/// <summary>Its block: Collect04 for COLLECT04, CollectPenguin for PENGUIN.</summary>
	protected override string MoldName(int colorIndex)
	{
		return Type == TREASURE_TYPE.PENGUIN ? "CollectPenguin" : "Collect" + Type.ToString().Substring("COLLECT".Length);
	}
}
