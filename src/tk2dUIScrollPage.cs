using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// A paged scroll view: its pages side by side, a page wide each. Changing the page moves the
/// content and tells the IScrollPage above it: OnUpdatePage as it moves, OnChangedPage once there.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour
{
	public GameObject[] pages;
	public Transform content;
	public float pageWidth = 10f;

	int currentPage;

	public void ChangePage(int page, bool animate, float time)
	{
		if (pages.Length == 0) return;
		currentPage = Mathf.Clamp(page, 0, pages.Length - 1);
		var target = new Vector3(-currentPage * pageWidth, 0, 0);
		var listener = Listener();
		HOTween.Kill(content);
		if (animate && time > 0f)
		{
			if (listener != null) listener.OnUpdatePage(this, pages[currentPage], currentPage);
			int changed = currentPage;
			HOTween.To(content, time, new TweenParms().Prop("localPosition", target).Ease(EaseType.EaseOutQuad)
				.OnComplete(() => { if (listener != null) listener.OnChangedPage(this, pages[changed], changed); }));
		}
		else
		{
			content.localPosition = target;
			if (listener != null) listener.OnChangedPage(this, pages[currentPage], currentPage);
		}
	}

	public void GoToNextPage() { ChangePage(currentPage + 1, true, 0.5f); }

	IScrollPage Listener()
	{
		for (var t = transform; t != null; t = t.parent)
			foreach (var c in t.GetComponents<MonoBehaviour>())
				if (c is IScrollPage) return (IScrollPage)c;
		return null;
	}
}
