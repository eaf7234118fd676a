using UnityEngine;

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
		bool full = plate.lavaCake.Durability == 1, bakes = false;
		plate.DestroyPanel(panel, () => { if (bakes) JMFUtils.GM.CakeBaked(); });
		// The hit that takes the cake from 1 to 0 bakes it: it counts at once, and the board plays
		// on from the baked pieces once they are in, even if the next move fills the cake again.
		bakes = full && plate.lavaCake.Durability == 0;
		if (bakes) JMFUtils.GM.CakeCount = Mathf.Max(0, JMFUtils.GM.CakeCount - 1);
		return true;
	}
}
