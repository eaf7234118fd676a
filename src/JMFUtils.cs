using UnityEngine;

public static class JMFUtils
{
	static GameManager gm;

	/// <summary>The live board of the play scene.</summary>
	public static GameManager GM
	{
		get
		{
			if (gm == null || !gm.gameObject.activeInHierarchy) gm = Object.FindObjectOfType<GameManager>();
			return gm;
		}
	}

	/// <summary>Scales an object made for one cell to the board's cell, with a little room round it.</summary>
	public static void autoScalePadded(GameObject go)
	{
		go.transform.localScale = Vector3.one * GM.Size * 0.9f;
	}
}
