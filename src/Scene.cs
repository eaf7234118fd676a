using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene and popup manager. Logical scenes sit on Unity scenes; popups and overlays are made
/// from Resources by name ("StorePopup" carries StorePopupHandler) once, kept under a persistent
/// root, and reused. Popups stack; queued popups open one after another as the open ones close.
/// </summary>
public static class Scene
{
	/// <summary>The top popup as callers read it: its name, and Equals with a name.</summary>
	public class PopupRef
	{
		public readonly string name;
		public PopupRef(string name) { this.name = name; }
		public override bool Equals(object o) { return o is string ? (string)o == name : o is PopupRef && ((PopupRef)o).name == name; }
		public override int GetHashCode() { return name.GetHashCode(); }
	}

	class Popup
	{
		public string name;
		public object param;
		public Action<object> onClose;
		public GameObject go;
	}

	/// <summary>Runs the transitions, opens the queued popups when the way is clear, and reads the
	/// Back key.</summary>
	class Runner : MonoBehaviour
	{
		void Update()
		{
			ShowQueued();
			if (EnableAndroidEscapeEvent && Input.GetKeyDown(KeyCode.Escape) && !changing && showing == 0 && closing == 0)
			{
				var handler = currentHandler as Component;
				var target = open.Count > 0 ? open[open.Count - 1].go : handler != null ? handler.gameObject : null;
				if (target != null)
					target.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public static bool EnableAndroidEscapeEvent;
	public static float SceneChangeTime = 0.5f;
	public static string TransitionName = "Delay";
	/// <summary>The time of a popup's enter and exit transitions.</summary>
	public static float PopupTransitionTime = 0.2f;

	static Runner runner;
	static readonly Dictionary<string, GameObject> instances = new Dictionary<string, GameObject>();
	static readonly List<Popup> open = new List<Popup>();
	static readonly Queue<Popup> queue = new Queue<Popup>();
	static readonly List<string> overlays = new List<string>();
	static int showing, closing;
	static bool locked, changing;
	static string currentScene = "";
	static IGameScene currentHandler;

	public static bool IsPopupShowing { get { return showing > 0; } }
	public static bool IsPopupClosing { get { return closing > 0; } }
	public static bool IsLocked { get { return locked; } }

	// The persistent root. When it is gone (the player started over), so is every instance.
	static Runner Root
	{
		get
		{
			if (runner == null)
			{
				instances.Clear(); open.Clear(); queue.Clear(); overlays.Clear();
				showing = closing = 0; locked = changing = false; currentScene = ""; currentHandler = null;
				var go = new GameObject("Scene");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			return runner;
		}
	}

	static GameObject Instance(string name)
	{
		var root = Root;
		GameObject go;
		if (instances.TryGetValue(name, out go) && go != null) return go;
		go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name));
		go.name = name;
		go.transform.SetParent(root.transform, false);
		go.SetActive(false);
		return instances[name] = go;
	}

	static T Handler<T>(GameObject go) where T : class
	{
		return go.GetComponents<MonoBehaviour>().OfType<T>().FirstOrDefault();
	}

	#region Popups
	public static void ShowPopup(string name) { ShowPopup(name, null, null); }
	public static void ShowPopup(string name, object param) { ShowPopup(name, param, null); }
	public static void ShowPopup(string name, object param, Action<object> onClose)
	{
		Open(new Popup { name = name, param = param, onClose = onClose });
	}

	/// <summary>Opens at once when no popup is open or moving, else after the others close.</summary>
	public static void QueuePopup(string name) { QueuePopup(name, null, null); }
	public static void QueuePopup(string name, object param) { QueuePopup(name, param, null); }
	public static void QueuePopup(string name, object param, Action<object> onClose)
	{
		var root = Root;
		var p = new Popup { name = name, param = param, onClose = onClose };
		if (open.Count == 0 && showing == 0 && closing == 0 && queue.Count == 0) Open(p);
		else queue.Enqueue(p);
	}

	static void Open(Popup p)
	{
		var root = Root;
		if (open.Any(x => x.name == p.name))
		{
			Debug.LogWarning("Popup " + p.name + " is already open.");
			return;
		}
		p.go = Instance(p.name);
		p.go.transform.SetAsLastSibling();
		p.go.SetActive(true);
		open.Add(p);
		var handler = Handler<IPopupWnd>(p.go);
		if (handler != null)
		{
			handler.DoDataExchange();
			handler.OnEnterPopup(p.param);
		}
		showing++;
		Root.StartCoroutine(CoShown(p));
	}

	static IEnumerator CoShown(Popup p)
	{
		yield return new WaitForSeconds(PopupTransitionTime);
		showing--;
		if (p.go != null && p.go.activeInHierarchy && open.Contains(p))
			p.go.SendMessage("OnDidEnterPopup", SendMessageOptions.DontRequireReceiver);
	}

	public static void ClosePopup(string name) { ClosePopup(name, null); }
	public static void ClosePopup(string name, object result)
	{
		var p = open.LastOrDefault(x => x.name == name);
		if (p == null)
		{
			Debug.LogWarning("Popup " + name + " is not open.");
			return;
		}
		open.Remove(p);
		var handler = Handler<IPopupWnd>(p.go);
		if (handler != null) handler.OnLeavePopup();
		closing++;
		Root.StartCoroutine(CoClosed(p, result));
	}

	static IEnumerator CoClosed(Popup p, object result)
	{
		yield return new WaitForSeconds(PopupTransitionTime);
		closing--;
		if (p.go != null && !open.Any(x => x.go == p.go)) p.go.SetActive(false);
		if (p.onClose != null) p.onClose(result);
		ShowQueued();
	}

	static void ShowQueued()
	{
		if (open.Count == 0 && showing == 0 && closing == 0 && queue.Count > 0)
			Open(queue.Dequeue());
	}

	public static bool IsPopupOpen() { return open.Count > 0; }

	/// <summary>The top popup; a blank name when none is open.</summary>
	public static PopupRef CurrentPopup() { return new PopupRef(open.Count > 0 ? open[open.Count - 1].name : ""); }

	/// <summary>The open popups, bottom first, and the queued ones.</summary>
	public static string[] OpenPopups() { return open.Select(p => p.name).ToArray(); }
	public static string[] QueuedPopups() { return queue.Select(p => p.name).ToArray(); }
	#endregion

	#region Overlays
	public static void ShowOverlay(string name) { ShowOverlay(name, null); }
	public static void ShowOverlay(string name, object param)
	{
		var go = Instance(name);
		go.SetActive(true);
		if (!overlays.Contains(name)) overlays.Add(name);
		var handler = Handler<IUIOverlay>(go);
		if (handler == null) return;
		var b = handler as IHandlerBase;
		if (b != null) b.DoDataExchange();
		handler.OnEnterUIOveray(param);
	}

	public static void CloseOverlay(string name)
	{
		GameObject go;
		if (!overlays.Remove(name) || !instances.TryGetValue(name, out go) || go == null) return;
		var handler = Handler<IUIOverlay>(go);
		if (handler != null) handler.OnLeaveUIOveray();
		go.SetActive(false);
	}

	public static string[] Overlays() { return overlays.ToArray(); }
	#endregion

	#region Lock
	public static void Lock() { locked = true; }
	public static void Lock(string message) { Lock(true, message); }
	public static void Lock(bool showIndicator, string message)
	{
		locked = true;
		if (showIndicator && !string.IsNullOrEmpty(message)) Debug.Log(message);
	}
	public static void Unlock() { locked = false; }
	#endregion

	#region Scenes
	public static string CurrentScene() { return currentScene; }

	/// <summary>Leaves the current scene, loads the Unity scene (through the loading scene, if
	/// given) and enters the logical scene of that name in it.</summary>
	public static void ChangeUnityScene(string unityScene, string sceneName, object param)
	{
		ChangeUnityScene(unityScene, sceneName, param, null);
	}
	public static void ChangeUnityScene(string unityScene, string sceneName, object param, string loadingScene)
	{
		if (changing) return;
		changing = true;
		Leave();
		foreach (var p in open) if (p.go != null) p.go.SetActive(false);
		open.Clear();
		queue.Clear();
		Root.StartCoroutine(CoChangeUnityScene(unityScene, sceneName, param, loadingScene));
	}

	static IEnumerator CoChangeUnityScene(string unityScene, string sceneName, object param, string loadingScene)
	{
		if (!string.IsNullOrEmpty(loadingScene))
		{
			Application.LoadLevel(loadingScene);
			yield return null;
		}
		yield return new WaitForSeconds(SceneChangeTime);
		Application.LoadLevel(unityScene);
		yield return null;
		changing = false;
		Enter(sceneName, param);
	}

	/// <summary>Switches logical scenes inside the loaded Unity scene.</summary>
	public static void ChangeTo(string sceneName, object param)
	{
		Leave();
		Enter(sceneName, param);
	}

	static void Leave()
	{
		if (currentHandler != null && (currentHandler as Component) != null)
		{
			currentHandler.OnLeaveScene();
			if (!changing) ((Component)currentHandler).gameObject.SetActive(false);
		}
		currentHandler = null;
	}

	// The scene's root of that name is activated, the others carrying a scene handler are not.
	static void Enter(string sceneName, object param)
	{
		var scenes = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true).OfType<IGameScene>()
			.Select(h => ((Component)h).transform.root.gameObject).Distinct().ToList();
		GameObject target = scenes.FirstOrDefault(g => g.name == sceneName);
		foreach (var g in scenes) if (g != target) g.SetActive(false);
		if (target == null)
		{
			Debug.LogError("Scene " + sceneName + " is not in the loaded Unity scene.");
			return;
		}
		target.SetActive(true);
		currentScene = sceneName;
		currentHandler = Handler<IGameScene>(target) ?? target.GetComponentInChildren<IGameScene>();
		if (currentHandler == null) return;
		currentHandler.DoDataExchange();
		currentHandler.OnEnterScene(param);
	}
	#endregion

	/// <summary>Sends a message to the live handler of type T; with none live it does nothing.</summary>
	public static void SendMessage<T>(string method) where T : Component { SendMessage<T>(method, null, SendMessageOptions.DontRequireReceiver); }
	public static void SendMessage<T>(string method, object arg) where T : Component { SendMessage<T>(method, arg, SendMessageOptions.DontRequireReceiver); }
	public static void SendMessage<T>(string method, object arg, SendMessageOptions options) where T : Component
	{
		var target = UnityEngine.Object.FindObjectOfType<T>();
		if (target == null) return;
		if (arg == null) target.gameObject.SendMessage(method, options);
		else target.gameObject.SendMessage(method, arg, options);
	}
}
