using UnityEngine;

/// <summary>A button of the clear popup: hidden and not pressable until it fades in.</summary>
public class ClearPopupButton : MonoBehaviour
{
	public Collider buttonCollider;

	public void ResetButton()
	{
		gameObject.FadeOutRecursively();
		buttonCollider.enabled = false;
	}

	public void FadeIn(float duration) { gameObject.FadeInRecursively(duration); }
}
