using UnityEngine;

/// <summary>A cell of the level editor's board.</summary>
public class LECell : MonoBehaviour
{
}
