/*
 * Block that counts its enabled instances in TotalCount and can pop its sugar child in.
 */
using UnityEngine;
using Holoville.HOTween;

public class Glazed : Block
{
	public GameObject sugar;

	public static int TotalCount { get; private set; }

	void OnEnable()
	{
		++TotalCount;
	}

	void OnDisable()
	{
		--TotalCount;
	}

	public void ShowSugar()
	{
		sugar.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		// Grows from 0.01 to full scale in 0.1 seconds.
		HOTween.To(sugar.transform, 0.1f, "localScale", Vector3.one);
	}
}
