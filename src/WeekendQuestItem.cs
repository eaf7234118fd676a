/*
 * Shows one reward or collect entry: an icon with its sprite and scale, plus a count written
 * through a format string.
 */
using UnityEngine;

public class WeekendQuestItem : MonoBehaviour {

	public tk2dBaseSprite icon;
	public tk2dTextMesh text;

	public void Reset(string spriteName, int count, string format, Vector3 scale)
	{
		icon.spriteName = spriteName;
		icon.scale = scale;
		text.text = string.Format(format, count);
		text.Commit();
	}
}
