using UnityEngine;

/// <summary>A pooled one-shot effect: Play starts its particle systems and, after duration, gives
/// the effect back to the pool.</summary>
public class ParticlePlayer : BMRecycler
{
	public float duration = 1f;

	public void Play()
	{
		foreach (var ps in GetComponentsInChildren<ParticleSystem>())
			ps.Play();
		Invoke("Recycle", duration);
	}

	void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
