using UnityEngine;

/// <summary>A camera that draws into a texture for the clear popup; nothing is drawn here.</summary>
public class RenderTextureCamera : MonoBehaviour
{
}
