using UnityEngine;

/// <summary>A kind of panel (the cell under a piece), by the numbers of the level files.</summary>
public class PanelDefinition : MonoBehaviour
{
	/// <summary>A piece may sit on it and fall through it.</summary>
	public virtual bool IsFillable(BoardPanel panel) { return true; }

	/// <summary>A match next to it or on it hits it.</summary>
	public virtual bool IsDestroyable(BoardPanel panel) { return false; }

	/// <summary>The visual of the panel, or null for none; made when the board is built.</summary>
	public virtual string VisualName { get { return null; } }

	/// <summary>Called when a match or an effect hits the panel; true when it took the hit.</summary>
	public virtual bool Hit(BoardPanel panel) { return false; }

	/// <summary>Sets up the visual made for the panel.</summary>
	public virtual void Show(BoardPanel panel, GameObject visual)
	{
		var p = visual.GetComponent<Panel>();
		panel.Visual = p;
		if (p == null) return;
		p.Owner = panel;
		p.PT.PT = panel.Owner.PT;
		p.UpdatePanel(panel.Info);
	}

	/// <summary>The info object handed to the panel's visual; set from the level's panelInfos.</summary>
	public virtual object MakeInfo(BoardPanel panel, string panelInfo) { return null; }
}
