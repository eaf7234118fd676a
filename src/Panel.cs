using UnityEngine;

/// <summary>The visual of a panel on the board.</summary>
public class Panel : BMRecycler
{
	/// <summary>Where the panel stands; PT.PT is its cell.</summary>
	public PanelTracker PT { get; private set; }

	public BoardPanel Owner { get; set; }

	void Awake()
	{
		PT = GetComponent<PanelTracker>() ?? gameObject.AddComponent<PanelTracker>();
		Init();
	}

	protected virtual void Init() { }

	public virtual void UpdatePanel(object info) { }
}

/// <summary>Holds the cell of a panel's visual.</summary>
public class PanelTracker : MonoBehaviour
{
	public Point PT;
}
