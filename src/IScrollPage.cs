using UnityEngine;

/// <summary>Told by a tk2dUIScrollPage below it when the page changes or moves.</summary>
public interface IScrollPage
{
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}
