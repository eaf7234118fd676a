// Stand-in for the Unity engine (UnityEngine): rendering, physics and audio components. They keep
// their properties and draw, collide and play nothing.
namespace UnityEngine
{
	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { if (source != null) { color = source.color; name = source.name; } }
		public Color color = Color.white;
		/// <summary>
		/// Only _Color is stored; any other property name is dropped, where Unity sets the named
		/// property.
		/// </summary>
		public void SetColor(string property, Color value) { if (property == "_Color") color = value; }
		public bool HasProperty(string property) { return property == "_Color" || property == "_MainTex"; }
		/// <summary>
		/// An empty body: the offset is dropped, where Unity moves the named texture.
		/// </summary>
		public void SetTextureOffset(string property, Vector2 offset) { }
	}

	public class Sprite : Object { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
	}

	public class Renderer : Component
	{
		Material m_Material;
		public bool enabled = true;
		public Material sharedMaterial { get; set; }
		public Material material
		{
			get { return m_Material ?? (m_Material = sharedMaterial == null ? new Material() : new Material(sharedMaterial)); }
			set { m_Material = value; sharedMaterial = value; }
		}
		/// <summary>A unit box at the object, scaled like it: the stand-in measures nothing.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public bool loop = true;
		public void Play() { }
		public void Stop() { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 720f / 1280f;
	}

	public class AudioListener : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour { public bool isOn; }
	public class Text : MonoBehaviour { public string text = ""; }
}
