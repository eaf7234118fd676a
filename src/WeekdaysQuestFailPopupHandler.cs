/*
 * Shows the weekdays quest failure popup for the QuestLevelItem passed on entry. It plays failure
 * sounds and lights level markers up to that level. It closes with FAIL_RESULT.CLOSE on escape or
 * the level button, or with REPLAY on the replay button.
 */
using UnityEngine;

public class WeekdaysQuestFailPopupHandler : MonoBehaviour, IPopupWnd, IHandlerBase
{
	#region public field

	public Camera cam;
	public GameObject[] levelClearBgs;

	#endregion

	#region private field

	private QuestLevelItem questLevel;

	#endregion
	#region public interface

	private void Awake() 
	{
		Director.InspectPublicField( this );
	}
	#region IPopupWnd

	public void DoDataExchange() {}

	public void OnEnterPopup( object param ) 
	{
		questLevel = (QuestLevelItem)param;
		BMSoundHelper.Play("gameover");
		BMSoundHelper.Play("popup");

		SetLevelBg();
	}

	public void OnLeavePopup() 
	{
	}

	/// <summary>
	/// Activates background i for every i from 0 up to questLevel.num, so num 2 lights the first
	/// three of five; levelClearBgs must hold five entries.
	/// </summary>
	void SetLevelBg()
	{
		for(int i=0; i<5; i++)
		{
			levelClearBgs[i].SetActive(i <= questLevel.num);
		}
	}

	#endregion

	void OnEscape()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestFailPopup", FAIL_RESULT.CLOSE);
	}

	void OnClickLevel(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestFailPopup", FAIL_RESULT.CLOSE);
	}

	void OnClickReplay(tk2dUIItem item)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("WeekdaysQuestFailPopup", FAIL_RESULT.REPLAY);
	}

	#endregion
}
