/// <summary>A plain jewel of one colour.</summary>
public class NormalPiece : PieceDefinition
{
	public override bool IsMatchable { get { return true; } }

	protected override string MoldName(int colorIndex) { return "Jewel_" + ((COLOR_TYPE)colorIndex).ToString().ToLower(); }
}
