using UnityEngine;

/// <summary>A level node of the weekday quest map: locked, current or cleared.</summary>
public class QuestLevelItem : MonoBehaviour
{
	public tk2dSprite background;
	public tk2dTextMesh number;
	public GameObject check;

	public int num;
	public Data.Level level;

	/// <summary>state: 0 locked, 1 current, 2 cleared.</summary>
	public void UpdateItem(Data.Level level, int num, int state)
	{
		this.level = level;
		this.num = num;
		background.spriteName = state == 0 ? "btn_stage_gray" : "btn_stage_red";
		number.text = (num + 1).ToString();
		number.Commit();
		check.SetActive(state == 2);
	}

	void OnClick(tk2dUIItem item)
	{
		Scene.SendMessage<WeekdaysQuestSceneHandler>("OnClickLevel", num);
	}
}
