using System;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>Counts a text mesh's number up (or down) to a target over a time.</summary>
public static class tk2dTextMeshEx
{
	class Counter
	{
		public tk2dTextMesh textMesh;
		public Func<string, string> format;
		int value;

		public int Value
		{
			get { return value; }
			set
			{
				this.value = value;
				var text = string.Format("{0:#,###0}", value);
				textMesh.text = format != null ? format(text) : text;
				textMesh.Commit();
			}
		}
	}

	static readonly Dictionary<tk2dTextMesh, Counter> counters = new Dictionary<tk2dTextMesh, Counter>();

	/// <summary>Starts from the number shown (or the running count); format, if given, turns the
	/// formatted number into the text.</summary>
	public static void IncreaseNumberWithAnimation(this tk2dTextMesh textMesh, int target, float duration, Func<string, string> format)
	{
		Counter counter;
		if (!counters.TryGetValue(textMesh, out counter) || counter.textMesh == null)
		{
			int shown;
			int.TryParse(new string(Array.FindAll(textMesh.text.ToCharArray(), char.IsDigit)), out shown);
			counters[textMesh] = counter = new Counter { textMesh = textMesh };
			counter.Value = shown;
		}
		counter.format = format;
		HOTween.Kill(counter);
		if (duration <= 0f) counter.Value = target;
		else HOTween.To(counter, duration, new TweenParms().Prop("Value", target).Ease(EaseType.Linear));
	}
}
