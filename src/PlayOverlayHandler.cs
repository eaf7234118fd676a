using UnityEngine;

/// <summary>
/// The play screen's overlay "PlayOverlay": the level number, the moves (or seconds) left, the
/// score bar, the item buttons and the mask over the board.
/// </summary>
public class PlayOverlayHandler : MonoBehaviour, IUIOverlay, IHandlerBase
{
	public tk2dTextMesh levelText;
	public tk2dTextMesh movesText;
	public ScoreProgress scoreProgress;
	public ItemButton[] itemButtons;
	public GameObject boardMask;

	public void DoDataExchange()
	{
	}

	public void OnEnterUIOveray(object param)
	{
		boardMask.SetActive(false);
	}

	public void OnLeaveUIOveray()
	{
	}

	void Update()
	{
		var gm = JMFUtils.GM;
		if (gm == null || gm.CurrentLevel == null) return;
		var text = gm.RemainingMoves.ToString();
		if (movesText.text != text)
		{
			movesText.text = text;
			movesText.Commit();
		}
	}

	void OnGameReady(int levelNumber)
	{
		levelText.text = "LEVEL " + levelNumber;
		levelText.Commit();
	}

	void ShowBoardMask(bool show) { boardMask.SetActive(show); }

	void UpdateMaskPositionAndSize(float y)
	{
		boardMask.transform.localPosition = new Vector3(0, y, boardMask.transform.localPosition.z);
	}

	/// <summary>One button for each GAME_ITEM, in its order; others hide.</summary>
	void ArrangeItemButtons()
	{
		int kinds = System.Enum.GetValues(typeof(GAME_ITEM)).Length;
		for (int i = 0; i < itemButtons.Length; i++)
		{
			itemButtons[i].gameObject.SetActive(i < kinds);
			if (i >= kinds) continue;
			itemButtons[i].itemType = (GAME_ITEM)i;
			itemButtons[i].Reset(false);
			itemButtons[i].UpdateItem();
		}
	}

	void UpdateItems()
	{
		foreach (var button in itemButtons)
			if (button.gameObject.activeSelf) button.UpdateItem();
	}
}
