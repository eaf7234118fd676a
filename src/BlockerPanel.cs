/// <summary>A panel kind whose code gives no rule: it shows its visual (which counts itself) over a
/// cell that nothing enters.</summary>
public class BlockerPanel : PanelDefinition
{
	public string visualName;

	public override string VisualName { get { return visualName; } }

	public override bool IsFillable(BoardPanel panel) { return false; }
}
