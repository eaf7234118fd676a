using Holoville.HOTween;
using UnityEngine;

/// <summary>The honey line of a line jewel: it stretches from nothing to its length.</summary>
public class SpecialEffect2 : MonoBehaviour
{
	public tk2dSlicedSprite line;

	/// <summary>length in pixels (64 a cell), across or down the board.</summary>
	public void PlayHoneyLine(int length, bool isHorizontal, float duration)
	{
		transform.localRotation = Quaternion.Euler(0, 0, isHorizontal ? 0 : 90);
		line.dimensions = new Vector2(0, line.dimensions.y);
		HOTween.To(line, duration, new TweenParms().Prop("dimensions", new Vector2(length, line.dimensions.y)).Ease(EaseType.EaseOutQuad));
	}
}
