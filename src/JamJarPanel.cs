/// <summary>A jam jar over a cell: nothing enters it; each match next to it costs it a durability,
/// and at zero it breaks and the cell is plain.</summary>
public class JamJarPanel : PanelDefinition
{
	public override string VisualName { get { return "JamJar"; } }

	public override bool IsFillable(BoardPanel panel) { return false; }

	public override bool IsDestroyable(BoardPanel panel) { return true; }

	public override void Show(BoardPanel panel, UnityEngine.GameObject visual)
	{
		base.Show(panel, visual);
		((JamJar)panel.Visual).Reset((int)panel.Info);
	}

	/// <summary>The syrup's colour: the panel info's number, else the first colour.</summary>
	public override object MakeInfo(BoardPanel panel, string panelInfo)
	{
		int color;
		return int.TryParse(panelInfo, out color) ? color : 0;
	}

	public override bool Hit(BoardPanel panel)
	{
		var jar = panel.Visual as JamJar;
		if (jar == null) return false;
		jar.Durability--;
		jar.SetSprite();
		if (jar.Durability > 0) return true;
		jar.ShowBlast();
		GM.BreakPanel(panel, BLOCKER_TYPE.JAM_JAR);
		return true;
	}

	GameManager GM { get { return JMFUtils.GM; } }
}
