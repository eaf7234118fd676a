/*
 * Runs a five-page scrollable tutorial popup. Entering it rewinds the scroll view to the first
 * page. The scroll view's page-change callback updates the counter and swaps Next for OK on the
 * last page. Close, OK and Escape all close the popup by its registered name.
 */
using UnityEngine;

public class HowToPlayPopupHandler : MonoBehaviour, IPopupWnd, IScrollPage, IHandlerBase
{
	#region Inspector Fields
	[SerializeField]
	private Camera cam;

	[SerializeField]
	private	GameObject curtain;

	public tk2dUIScrollPage _scrollPage;
	public tk2dTextMesh	pageNum;

	public GameObject btnNext;
	public GameObject btnOk;
	#endregion

	#region Unity Methods
	void Awake()
	{
		Director.InspectPublicField(this);
	}
	#endregion

	#region IHandlerBase
	public void DoDataExchange()
	{
	}
	#endregion
	
	#region IPopupWnd
	public void OnEnterPopup(object param)
	{
		// Resets to page 0 on every entry, so a reopened popup starts from the beginning instead
		// of the page last viewed.
		_scrollPage.ChangePage (0, false, 0.5f);
		btnNext.SetActive (true);
		btnOk.SetActive (false);
	}
	
	public void OnLeavePopup()
	{
		// nothing to do
	}

	void OnEscape()
	{
		Scene.ClosePopup("HowToPlayPopup");
	}

	#endregion

	#region Scroll Page Message
	public void OnChangedPage (tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
		// Index 4 is the fifth and last page, matching the total of 5 in the counter. For example,
		// index 2 shows "3/5" and keeps Next visible, while index 4 shows "5/5" and OK.
		btnNext.SetActive (pageIndex != 4); 
		btnOk.SetActive (pageIndex == 4);

		pageNum.text = string.Format ("{0}/{1}", (pageIndex + 1), 5);
		pageNum.Commit ();
	}

	public void OnUpdatePage (tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
	}	
	#endregion
	
	#region Game Event Handling Methods
	void OnClickClose(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("HowToPlayPopup");
	}

	void OnClickNext()
	{
		BMSoundHelper.Play("button_click");
		_scrollPage.GoToNextPage ();
		
	}

	void OnClickOk()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("HowToPlayPopup");
	}
	#endregion
}
