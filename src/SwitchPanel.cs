/// <summary>A switch cell of a group (GroupIndex from 1); it shows its group, and pieces sit on it.</summary>
public class SwitchPanel : PanelDefinition
{
	public class Info
	{
		public int GroupIndex;
	}

	public override string VisualName { get { return "Switch"; } }

	public override void Show(BoardPanel panel, UnityEngine.GameObject visual)
	{
		visual.GetComponent<Switch>().SetSpriteRenderer(panel.Info);
	}

	public override object MakeInfo(BoardPanel panel, string panelInfo)
	{
		int group;
		return new Info { GroupIndex = int.TryParse(panelInfo, out group) && group > 0 ? group : 1 };
	}
}
