using UnityEngine;

/// <summary>A level node of the weekday quest map: locked, current or cleared.</summary>
public class QuestLevelItem : MonoBehaviour
{
	public tk2dSprite background;
	public tk2dTextMesh number;
	public GameObject check;

	public int num;
	public Data.Level level;
	int state;

	/// <summary>state: 0 locked, 1 current, 2 cleared.</summary>
	public void UpdateItem(Data.Level level, int num, int state)
	{
		this.level = level;
		this.num = num;
		this.state = state;
		background.spriteName = state == 0 ? "btn_stage_gray" : "btn_stage_red";
		number.text = (num + 1).ToString();
		number.Commit();
		check.SetActive(state == 2);
	}

	/// <summary>A locked level takes no press, as a locked map level does.</summary>
	void OnClick(tk2dUIItem item)
	{
		if (state == 0)
			return;
		Scene.SendMessage<WeekdaysQuestSceneHandler>("OnClickLevel", num);
	}
}
