using UnityEngine;

/// <summary>A pooled component: Reset when BMPool hands it out, Release when it is abandoned.</summary>
public class BMRecycler : MonoBehaviour
{
	public virtual void Reset() { }

	public virtual void Release() { }
}
