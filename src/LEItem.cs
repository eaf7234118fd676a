using UnityEngine;

/// <summary>A tool of the level editor's palette (a piece, a panel, a shade).</summary>
public class LEItem : MonoBehaviour
{
}
