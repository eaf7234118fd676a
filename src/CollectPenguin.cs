/*
 * Block whose static TotalCount tracks how many instances are currently enabled.
 */
using UnityEngine;

public class CollectPenguin : Block {

	public static int TotalCount {
		get;
		private set;
	}

	void OnEnable() {
		TotalCount++;
	}

	void OnDisable() {
		TotalCount--;
	}
}
