/*
 * Block that keeps a count of its enabled instances in TotalCount.
 */
using UnityEngine;

public class Jollyfish : Block
{
	public static int TotalCount { get; private set; }

	void OnEnable()
	{
		++TotalCount;
	}

	void OnDisable()
	{
		--TotalCount;
	}
}
