/*
 * Floating score text taken from the pool. ShowPoint and ShowQuestPoint colour and fill the text,
 * move it up to local y 0.4 over one second and fade it out over the last 0.3 s. When that
 * sequence completes, the object goes back to BMPool.
 */
using UnityEngine;
using Holoville.HOTween;

public class BlockPoint : BMRecycler {

	public tk2dTextMesh text = null;

	/// <summary>
	/// Returns the text to the origin, because the rise keeps the current x and z and a leftover
	/// offset would otherwise carry over.
	/// </summary>
	public override void Reset() {
		base.Reset();
		text.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Eight palette colours, so colorIndex must be 0 to 7.
	/// </summary>
	private readonly Color[] colors = new Color[] {
		new Color(1.0f, 0.25f, 0.25f, 1.0f),
		new Color(1.0f, 0.94f, 0.0f, 1.0f),
		new Color(0.3f, 0.99f, 0.21f, 1.0f),
		new Color(0.0f, 0.8f, 1.0f, 1.0f),
		new Color(0.99f, 0.28f, 1.0f, 1.0f),
		new Color(1.0f, 0.55f, 0.11f, 1.0f),
		new Color(1.0f, 1.0f, 1.0f, 1f),
		new Color(1.0f, 0.31f, 0.87f, 1.0f),
	};

	public void ShowPoint(int colorIndex, int point) {
		text.color = colors[colorIndex];
		text.text = string.Format("{0}", point);
		text.Commit();
		text.scale = Vector3.one * 0.9f;

		Color endColor = text.color;
		endColor.a = 0;

		Sequence s = new Sequence(new SequenceParms().OnComplete(()=>{ BMPool.Abandon(gameObject); }));

		Vector3 endPos = text.transform.localPosition;
		endPos.y = 0.4f;

		TweenParms tp = new TweenParms().Prop("localPosition", endPos).Ease(EaseType.EaseOutQuad);
		s.Append(HOTween.To(text.transform, 1f, tp));

		tp = new TweenParms().Prop("color", endColor).Ease(EaseType.EaseOutQuad);
		// The fade starts at 0.7 s and lasts 0.3 s, so it ends together with the 1 s rise.
		s.Insert(0.7f, HOTween.To(text, 0.3f, "color", endColor));

		s.Play();
	}

	public void ShowQuestPoint(int colorIndex, int point, string format) {
		text.color = colors[colorIndex];
		// point is format argument 0, so "+{0}" with 5 gives "+5".
		text.text = string.Format(format, point);
		text.Commit();
		text.scale = Vector3.one * 1.2f;

		Color endColor = text.color;
		endColor.a = 0;

		Sequence s = new Sequence(new SequenceParms().OnComplete(()=>{ BMPool.Abandon(gameObject); }));

		Vector3 endPos = text.transform.localPosition;
		endPos.y = 0.4f;

		TweenParms tp = new TweenParms().Prop("localPosition", endPos).Ease(EaseType.EaseOutQuad);
		s.Append(HOTween.To(text.transform, 1f, tp));

		tp = new TweenParms().Prop("color", endColor).Ease(EaseType.EaseOutQuad);
		s.Insert(0.7f, HOTween.To(text, 0.3f, "color", endColor));

		s.Play();
	}
}
