/*
 * Holds references to one mission row's check mark, icon and texts; it has no logic.
 */
using UnityEngine;

public class MissionItem : MonoBehaviour {

	public GameObject check;
	public tk2dSprite icon;
	public TextMesh missionText;
	public tk2dTextMesh missionFailText;
}
