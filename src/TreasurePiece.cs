/// <summary>A treasure that is collected when it falls to the bottom of the board.</summary>
public abstract class TreasurePiece : PieceDefinition
{
	public abstract TREASURE_TYPE Type { get; }

	protected override string MoldName(int colorIndex) { return "Treasure_" + Type.ToString().ToLower(); }
}
