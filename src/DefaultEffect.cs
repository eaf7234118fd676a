using UnityEngine;

/// <summary>A pooled effect on the board: it plays its particles; EffectManager gives it back to
/// the pool.</summary>
public class DefaultEffect : BMRecycler
{
	public GameObject colorMaterialChangePart;

	public void ShowEffect()
	{
		foreach (var ps in GetComponentsInChildren<ParticleSystem>())
			ps.Play();
	}

	/// <summary>A line effect: a big one is drawn twice as wide, a small one half as wide.</summary>
	public void ShowLineEffect(LINE_EFFECT_TYPE type)
	{
		float width = type == LINE_EFFECT_TYPE.BIG ? 2f : type == LINE_EFFECT_TYPE.SMALL ? 0.5f : 1f;
		transform.localScale = new Vector3(transform.localScale.x, width, 1f);
		ShowEffect();
	}
}
