// Stand-in for 2D Toolkit (tk2d): text meshes, sprites, sliced sprites, sprite animators and the
// UI items. They hold state and draw nothing; a UI item's press and release fire its events and
// its send-message wiring, which is how a tap reaches a handler's OnClick method.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public void Commit() { }
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
	public float borderLeft, borderRight;
	public void SetBorder(float left, float bottom, float right, float top) { borderLeft = left; borderRight = right; }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public void Play() { }
	public void StopAndResetFrame() { }
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "";
	public string SendMessageOnUpMethodName = "";
	public string SendMessageOnClickMethodName = "";
	public string SendMessageOnReleaseMethodName = "";

	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;

	/// <summary>A touch down, then up, on the item. It needs an active object and, where the item
	/// has colliders, an enabled one.</summary>
	public void SimulateClick()
	{
		if (!CanClick()) return;
		if (OnDown != null) OnDown();
		Send(SendMessageOnDownMethodName);
		if (OnUp != null) OnUp();
		Send(SendMessageOnUpMethodName);
		if (OnClick != null) OnClick();
		Send(SendMessageOnClickMethodName);
		if (OnRelease != null) OnRelease();
		Send(SendMessageOnReleaseMethodName);
	}

	public bool CanClick()
	{
		if (!gameObject.activeInHierarchy) return false;
		var colliders = GetComponents<Collider>();
		return colliders.Length == 0 || Array.Exists(colliders, c => c.enabled);
	}

	void Send(string method)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
			sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
	}
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;

	protected void DoSendMessage(string methodName, object param)
	{
		if (uiItem != null && uiItem.sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
			uiItem.sendMessageTarget.SendMessage(methodName, param, SendMessageOptions.RequireReceiver);
	}
}

/// <summary>A click flips it and sends SendMessageOnToggleMethodName; setting IsOn from code sends
/// nothing.</summary>
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	[SerializeField]
	private bool isOn;
	public string SendMessageOnToggleMethodName = "";

	public bool IsOn { get { return isOn; } set { isOn = value; } }

	void OnEnable() { if (uiItem) uiItem.OnClick += ButtonClick; }
	void OnDisable() { if (uiItem) uiItem.OnClick -= ButtonClick; }

	void ButtonClick()
	{
		IsOn = !IsOn;
		DoSendMessage(SendMessageOnToggleMethodName, this);
	}
}

/// <summary>Vertical scrolling: Value (0 to 1) moves the content up by up to ContentLength less
/// VisibleAreaLength.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	[SerializeField]
	private float contentLength = 1;
	[SerializeField]
	private float visibleAreaLength = 1;
	private float value;

	public float ContentLength { get { return contentLength; } set { contentLength = value; Value = this.value; } }
	public float VisibleAreaLength { get { return visibleAreaLength; } set { visibleAreaLength = value; Value = this.value; } }
	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			if (contentContainer != null)
			{
				var p = contentContainer.transform.localPosition;
				p.y = this.value * Mathf.Max(0, contentLength - visibleAreaLength);
				contentContainer.transform.localPosition = p;
			}
		}
	}
}
