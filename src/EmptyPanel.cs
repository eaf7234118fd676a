/// <summary>A hole: not part of the board; nothing sits on it or falls through it.</summary>
public class EmptyPanel : PanelDefinition
{
	public override bool IsFillable(BoardPanel panel) { return false; }
}
