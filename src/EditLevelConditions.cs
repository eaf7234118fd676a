using UnityEngine;

/// <summary>The level editor's panel of a level's conditions, for the level being edited.</summary>
public class EditLevelConditions : MonoBehaviour
{
	public int levelIndex;
}
