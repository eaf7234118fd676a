/*
 * One reward cell that shows an item icon and a count under a cover. Reset loads a type and count
 * and closes the cover. Setting IsOpened lifts the cover with particles and a click sound.
 * SelectedCell highlights the cell by tweening the icon and text scales.
 */
using UnityEngine;
using Holoville.HOTween;

public class DailyCell : MonoBehaviour {

	public tk2dSprite 		icon;
	public tk2dTextMesh		text;
	public GameObject		cover;
	public GameObject		particle;
	public GameObject		shine;
	
	
	int						rewardCount;
	DAILY_ITEM_TYPE			type;
	
	
	Vector3					iconStartPos;
	
	public DAILY_ITEM_TYPE Type {
		get { return type; }
		private set {
			// Writing the same type returns early, so the sprite and scale are only touched when
			// the type changes.
			if(type == value)	return;
			type = value;
			switch(type) {
				case DAILY_ITEM_TYPE.COIN:
					icon.scale = Vector3.one;
					icon.spriteName = "store_coin4";
					break;
				case DAILY_ITEM_TYPE.HONEY_BRUSH:
					icon.scale = Vector3.one * 0.8f;
					icon.spriteName = "item_honey_w";
					break;
				case DAILY_ITEM_TYPE.HONEY_STICK:
					icon.scale = Vector3.one * 0.8f;
					icon.spriteName = "item_honey_h";
					break;
				case DAILY_ITEM_TYPE.EXTRA_MOVE:
					icon.scale = Vector3.one * 0.8f;
					icon.spriteName = "item_move";
					break;
				case DAILY_ITEM_TYPE.HAMMER:
					icon.scale = Vector3.one * 0.8f;
					icon.spriteName = "item_hammer";
					break;
				default:
					PriveLio.Diagnostics.Debugger.Assert(false, "DailyCell.DAILY_ITEM_TYPE, type is "+type);
					break;
			}
		}
	}
	public int RewardCount {
		get { return rewardCount; }
		private set {
			if(rewardCount == value)	return;
			rewardCount = value;
			// A coin shows the bare number; other types get an x prefix, so 5 becomes x5.
			text.text 	= (Type == DAILY_ITEM_TYPE.COIN)? rewardCount.ToString() : "x"+rewardCount.ToString();
			text.Commit();
		}
	}
	public bool IsOpened {
		// Opened means the cover is hidden.
		get{ return !cover.activeSelf; }
		set{
			cover.SetActive(!value);
			particle.SetActive(value);
			if(value == true) {
				BMSoundHelper.Play("button_click", false, 1f);
			}
		}
	}
	
	void Awake() {
		iconStartPos = icon.transform.localPosition;
	}
	
	public void SelectedCell() {
		shine.SetActive(true);
		// The icon grows to 1.3 and the text shrinks to 0.7 over one second, and Reset puts both
		// back to scale one.
		HOTween.To(icon.transform, 1f, new TweenParms()
			.Prop("localScale", Vector3.one * 1.3f)
				.Ease(EaseType.EaseOutElastic));
		
		HOTween.To(text.transform, 1f, new TweenParms()
			.Prop("localScale", Vector3.one * 0.7f)
			.Ease(EaseType.EaseOutElastic));
	}
	
	public void Reset(DAILY_ITEM_TYPE _type, int _rewardCount) {
		shine.SetActive(false);
		icon.transform.localScale = Vector3.one;
		text.transform.localScale = Vector3.one;
		icon.transform.localPosition = iconStartPos;
		// Type is set before RewardCount because the count's text reads Type to decide on the x
		// prefix.
		Type = _type;
		RewardCount = _rewardCount;
		IsOpened = false;
	}
}
