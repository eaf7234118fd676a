/*
 * A pooled level button on the world map that shows a level's number, star grade, color and lock
 * state. It can also show an episode gate sign and a jewel box. UpdateItem must run first, because
 * it stores the theme that SetEpisodeGate and OnClick read later. The jewel box is taken from the
 * shared pool on demand and given back when its reward has been collected.
 */
using System;
using UnityEngine;

public class LevelItem : BMRecycler
{
	public tk2dSprite background;
	public tk2dTextMesh number;
	public tk2dSprite[] stars;
	public GameObject emptyStars;

	/// <summary>
	/// Indexed by (int)level.Type, so the order must match that enum. For example, Type 0 gives
	/// "btn_stage_red".
	/// </summary>
	string[] bgColors = {
		"red", "yellow", "green", "blue", "magenta", "orange", "penguin", "purple", "yeti"	
	};

	public static Action<LevelItem, Data.Theme, Data.Level> onClickLevel;
	public tk2dSprite ground;
	public tk2dSprite sign;
	public tk2dTextMesh signNumber;
	public float splinePos;
	public JewelBox jewelBox;
	public BoxCollider boxCollider;

	Data.Theme theme;
	public Data.Level level;

	public void UpdateItem (Data.Theme _theme, Data.Level _level)
	{
		PriveLio.Diagnostics.Debugger.Assert (_theme != null);
		PriveLio.Diagnostics.Debugger.Assert (_level != null);

		theme = _theme;
		level = _level;
		// Only opened, cleared levels show stars. For example, with Grade 2 and three star
		// sprites, stars 0 and 1 stay visible and star 2 is hidden.
		if (level.Opened && level.record.Cleared) {
			emptyStars.SetActive (true);
			for (int i = 0; i < stars.Length; i++) {
				stars [i].gameObject.SetActive (true);
				if (stars [i].gameObject.activeSelf) {					
					if (i < level.record.Grade) {
						stars [i].gameObject.SetActive (true);
						stars [i].spriteName = "score_star_01";
					} else {						
						stars [i].gameObject.SetActive (false);
					}
				}
			}
		} else {
			emptyStars.SetActive(false);
			for (int i = 0; i < stars.Length; i++) {
				stars [i].gameObject.SetActive (false);
			}
		}
		if (level.Opened) {
			PriveLio.Diagnostics.Debugger.Assert ((int)level.Type < bgColors.Length);
			background.spriteName = "btn_stage_" + bgColors [(int)level.Type];
		} else {
			background.spriteName = "btn_stage_gray";
		}

		// Update text mesh.
		int n = theme.baseIndex + level.Index + 1;
		number.scale = n < 100 ? Vector3.one : Vector3.one * 0.8f;
		number.text = n.ToString ();
		// Locked levels cannot be clicked unless cheats are enabled.
		boxCollider.enabled = _level.Opened || PriveLio.Profile.IsEnableCheat;
	}

	public void SetEpisodeGate (Data.Episode episode)
	{
		PriveLio.Diagnostics.Debugger.Assert (episode != null);
		ground.gameObject.SetActive (true);
		sign.gameObject.SetActive (true);
		// Theme index 2 uses its own ground sprite, and every other theme uses the default block.
		switch (theme.Index) {
		case 2:
			ground.spriteName = "object_5_block_big";
			break;
		default:
			ground.spriteName = "object_block_big";
			break;
		}
		signNumber.text = episode.requireStarCount.ToString ();
		signNumber.Commit ();
	}

	public void SetEpisodeSign(Data.Episode episode)
	{
		PriveLio.Diagnostics.Debugger.Assert (episode != null);

		if (episode.record.IsOpened)
			sign.gameObject.SetActive (false);
		else
			sign.gameObject.SetActive (true);
	}

	public void SetJewelBox(Data.Episode episode)
	{
		PriveLio.Diagnostics.Debugger.Assert (episode != null);

		if (episode.record.GainedReward) {
			DeactiveJewelBox ();
			return;
		}
		// Fetched from the pool only once and then reused. DeactiveJewelBox clears the field so
		// that a later call fetches a fresh one.
		if (jewelBox == null) {
			jewelBox = BMPool.GetItem<JewelBox> ("JewelBox",transform);
			jewelBox.transform.localPosition = new Vector3 (-0.813f, -2.3f, 1f);

			jewelBox.Init (JEWELBOX_TYPE.DEFAULT);
		}

		jewelBox.gameObject.SetActive (true);
	}
	public void DeactiveJewelBox()
	{	
		if (jewelBox != null) {
			BMPool.Abandon (jewelBox.gameObject);
			jewelBox = null;
		}
	}

	public void OpenJewelBox()
	{
		// Requires that SetJewelBox has already created the box, because jewelBox is otherwise
		// null.
		StartCoroutine (jewelBox.CoOpenJewelBox (false));
	}

	void OnClick (tk2dUIItem item)
	{
		// RequireReceiver makes Unity report an error if no OnClickLevel handler receives the
		// message.
		Scene.SendMessage<WorldSceneHandler> ("OnClickLevel", new object[] { this, theme, level }, SendMessageOptions.RequireReceiver);
	}

	public void OnClickLastLevel(tk2dUIItem item)
	{
		BMSoundHelper.Play ("button_click", false, 1f);
		Scene.ShowPopup ("Lollipop2Popup", null);
	}
}
