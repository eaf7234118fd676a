/// <summary>The panel of one cell: its kind, durability and visual.</summary>
public class BoardPanel
{
	public Board Owner;
	public PanelDefinition PND;
	public int Durability;
	public object Info;
	public Panel Visual;

	public BoardPanel(Board owner, PanelDefinition pnd)
	{
		Owner = owner;
		PND = pnd;
	}

	public bool IsDestroyable() { return PND.IsDestroyable(this); }

	public bool IsFillable() { return PND.IsFillable(this); }
}
