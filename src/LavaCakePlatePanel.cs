/// <summary>A plate holding a lava cake: nothing enters it; each move allows one hit from a match
/// next to it, and the cake that fills up bakes (LavaCakePlate turns pieces into the level's
/// spreader piece), which counts toward the cake goal.</summary>
public class LavaCakePlatePanel : PanelDefinition
{
	/// <summary>Index 0 is the cell the cake sits on.</summary>
	public class Info
	{
		public int Index;
	}

	public override string VisualName { get { return "LavaCakePlate"; } }

	public override bool IsFillable(BoardPanel panel) { return false; }

	public override bool IsDestroyable(BoardPanel panel) { return true; }

	public override object MakeInfo(BoardPanel panel, string panelInfo)
	{
		int index;
		return new Info { Index = int.TryParse(panelInfo, out index) ? index : 0 };
	}

	public override bool Hit(BoardPanel panel)
	{
		var plate = panel.Visual as LavaCakePlate;
		if (plate == null || plate.lavaCake == null) return false;
		bool bakes = plate.lavaCake.Durability == 1;
		plate.DestroyPanel(panel, () => { if (bakes && plate.lavaCake.Durability == 4) JMFUtils.GM.CakeBaked(); });
		return true;
	}
}
