/*
 * Block whose static TotalCount counts the instances enabled at this moment.
 */
using UnityEngine;

public class Collect04 : Block {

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
