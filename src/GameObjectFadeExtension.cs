using DorvoTec;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Fades the alpha of what an object shows (the "color" of its sprites, text meshes and sprite
/// renderers): on the object itself, or on it and every child. A zero duration sets it at once.
/// </summary>
public static class GameObjectFadeExtension
{
	public static void FadeIn(this GameObject go, float duration, float alpha = 1f) { Fade(go, duration, alpha, false); }

	public static void FadeOut(this GameObject go, float duration = 0f) { Fade(go, duration, 0f, false); }

	public static void FadeInRecursively(this GameObject go, float duration, float alpha = 1f) { Fade(go, duration, alpha, true); }

	public static void FadeOutRecursively(this GameObject go, float duration = 0f) { Fade(go, duration, 0f, true); }

	/// <summary>Activates the object and pops it in from nothing to its scale, fading it in.</summary>
	public static void PopupFadeIn(this GameObject go, float duration)
	{
		var scale = go.transform.localScale;
		go.SetActive(true);
		Fade(go, 0f, 0f, true);
		Fade(go, duration, 1f, true);
		go.transform.localScale = Vector3.zero;
		HOTween.To(go.transform, duration, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBack));
	}

	static void Fade(GameObject go, float duration, float alpha, bool recursively)
	{
		var components = recursively ? go.GetComponentsInChildren<Component>(true) : go.GetComponents<Component>();
		foreach (var c in components)
		{
			Color color;
			if (!DKTool.GetMemberValue<Color>(c, "color", out color)) continue;
			HOTween.Kill(c);
			color.a = alpha;
			if (duration <= 0f) DKTool.SetMemberValue<Color>(c, "color", color);
			else HOTween.To(c, duration, new TweenParms().Prop("color", color).Ease(EaseType.Linear));
		}
	}
}
