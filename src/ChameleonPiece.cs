/// <summary>A chameleon: it takes a jewel colour and matches like a jewel; a matched one is
/// collected.</summary>
public class ChameleonPiece : PieceDefinition
{
	public override bool IsMatchable { get { return true; } }

	public override void OnMade(GamePiece piece) { piece.GO.GetComponent<Chameleon>().ChangeColor(piece.ColorIndex); }

	protected override string MoldName(int colorIndex) { return "Chameleon"; }
}
