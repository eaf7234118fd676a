using UnityEngine;

/// <summary>The level editor's panel of a level's goals.</summary>
public class EditWinningConditions : MonoBehaviour
{
}
