// Stand-in for the Unity player's core: the frame loop, the life cycle, coroutines, Invoke,
// SendMessage, scene loading from the host's build list, and the placeholder rule for what a
// scene or prefab would have held. Not part of Unity's API: the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine.StandIn
{
	/// <summary>One root object of a scene in the build list: its name, the scripts it carries
	/// (by class name; a script not in the build is skipped), and values a scene would have set.</summary>
	public class SceneRoot
	{
		public string Name;
		public string[] Scripts;
		public Action<GameObject> Setup;
		public SceneRoot(string name, params string[] scripts) { Name = name; Scripts = scripts; }
	}

	public static class Engine
	{
		public const float FrameTime = 1f / 60f;
		/// <summary>How many blank entries a serialized array of engine objects gets.</summary>
		public const int PlaceholderCount = 12;
		/// <summary>How deep placeholders are made inside placeholders.</summary>
		const int PlaceholderDepth = 4;

		public static readonly Dictionary<string, SceneRoot[]> BuildList = new Dictionary<string, SceneRoot[]>();
		/// <summary>Values a prefab in Resources would hold, by the prefab's name, set when it is made.</summary>
		public static readonly Dictionary<string, Action<GameObject>> PrefabValues = new Dictionary<string, Action<GameObject>>();
		public static readonly List<Assembly> ScriptAssemblies = new List<Assembly>();
		public static readonly List<string> Errors = new List<string>();
		public static string LoadedScene { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage Language = SystemLanguage.English;
		/// <summary>The device's region, a two-letter code; none by default.</summary>
		public static string Region = "";
		/// <summary>Runs once a frame after the scripts' Update, as a tween engine's own updater does.</summary>
		public static event Action OnFrame;
		/// <summary>Raised when a scene of the build list has loaded, with its name.</summary>
		public static event Action<string> SceneLoaded;
		/// <summary>Raised by Reset, for the stand-ins that keep state of their own.</summary>
		public static event Action Resetting;
		/// <summary>The label of the GUI button that the host presses in the next frame.</summary>
		public static string PressedGuiButton;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;

		class Invocation { public MonoBehaviour owner; public string name; public float at; }

		/// <summary>Clears every object, timer and setting back to a new player (for tests).</summary>
		public static void Reset()
		{
			foreach (var r in roots.ToList()) Destroy(r, true);
			roots.Clear(); coroutines.Clear(); invocations.Clear(); prefabs.Clear(); Errors.Clear();
			if (Resetting != null) Resetting();
			pendingLevel = null; LoadedScene = null; QuitRequested = false; PressedGuiButton = null;
			Time.Reset(); Input.Reset(); PlayerPrefs.Unload();
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; Language = SystemLanguage.English; Region = "";
		}

		public static void Start(string scene) { LoadLevel(scene); }

		/// <summary>
		/// Runs an action as the player's main thread: a task continuation that it or the frame
		/// starts (ContinueWith without a scheduler) is queued to the main thread and runs there,
		/// after the action, as a Unity plug-in's callbacks are handed back to the main thread.
		/// </summary>
		public static void OnMainThread(Action action) { MainThread.Instance.Run(action); }

		sealed class MainThread : TaskScheduler
		{
			internal static readonly MainThread Instance = new MainThread();
			readonly Queue<Task> tasks = new Queue<Task>();

			internal void Run(Action action)
			{
				var task = new Task(action);
				task.Start(this);
				while (true)
				{
					Task next;
					lock (tasks) { if (tasks.Count == 0) break; next = tasks.Dequeue(); }
					TryExecuteTask(next);
				}
				if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
			}

			protected override void QueueTask(Task task) { lock (tasks) tasks.Enqueue(task); }
			protected override bool TryExecuteTaskInline(Task task, bool queued) { return false; }
			protected override IEnumerable<Task> GetScheduledTasks() { lock (tasks) return tasks.ToArray(); }
		}

		/// <summary>Runs one frame of 1/60 s of game time.</summary>
		public static void Frame() { OnMainThread(FrameBody); }

		static void FrameBody()
		{
			Time.Advance(FrameTime);
			foreach (var mb in Behaviours().ToList())
				if (!mb.started && Live(mb)) { mb.started = true; Call(mb, "Start"); }
			foreach (var mb in Behaviours().ToList())
				if (mb.started && Live(mb)) Call(mb, "Update");
			foreach (var inv in invocations.ToList())
			{
				if (inv.owner.destroyed) { invocations.Remove(inv); continue; }
				if (Time.time < inv.at) continue;
				invocations.Remove(inv);
				Call(inv.owner, inv.name);
			}
			foreach (var c in coroutines.ToList())
				if (!c.done && c.Ready()) Step(c);
			coroutines.RemoveAll(c => c.done);
			if (OnFrame != null) OnFrame();
			foreach (var mb in Behaviours().ToList())
				if (Live(mb)) Call(mb, "OnGUI");
			PressedGuiButton = null;
			Input.EndFrame();
			if (pendingLevel != null) { var l = pendingLevel; pendingLevel = null; LoadLevel(l); }
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		/// <summary>Sends a message to every script of every active object, as the player does
		/// with OnApplicationPause and OnApplicationQuit.</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (var mb in Behaviours().ToList())
				if (mb.gameObject.activeInHierarchy) Call(mb, message, args);
		}

		/// <summary>A root object by name, active or not (for the build list's values).</summary>
		public static GameObject FindRoot(string name) { return roots.LastOrDefault(r => r.name == name); }

		public static IEnumerable<GameObject> AllObjects() { return roots.ToList().SelectMany(Subtree); }
		public static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.children.ToList())
				foreach (var g in Subtree(c.go)) yield return g;
		}
		static IEnumerable<MonoBehaviour> Behaviours() { return AllObjects().SelectMany(g => g.components).OfType<MonoBehaviour>(); }
		static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.go.activeInHierarchy; }

		internal static void LoadLevelLater(string name) { pendingLevel = name; }
		static void LoadLevel(string name)
		{
			SceneRoot[] list;
			if (!BuildList.TryGetValue(name, out list))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var r in roots.ToList())
				if (!r.keepOnLoad) Destroy(r, true);
			LoadedScene = name;
			var made = list.Select(sr => Build(sr.Name, sr.Scripts.Select(FindScript).Where(t => t != null), false)).ToList();
			roots.AddRange(made);
			for (int i = 0; i < list.Length; i++) if (list[i].Setup != null) list[i].Setup(made[i]);
			foreach (var g in made) { g.activeSelfFlag = true; Activated(g); }
			if (SceneLoaded != null) SceneLoaded(name);
		}

		public static Type FindScript(string name)
		{
			foreach (var a in ScriptAssemblies)
			{
				var t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition);
				if (t != null) return t;
			}
			return null;
		}

		// Builds an inactive object carrying the scripts, with the scene's placeholders filled in.
		static GameObject Build(string name, IEnumerable<Type> scripts, bool prefab)
		{
			var go = new GameObject(name, false) { activeSelfFlag = false, placeholder = true, isPrefab = prefab };
			foreach (var t in scripts) AddComponent(go, t, false);
			foreach (var c in go.components.ToList()) Fill(c, 0);
			return go;
		}

		internal static GameObject Prefab(string path)
		{
			GameObject p;
			if (prefabs.TryGetValue(path, out p)) return p;
			var name = path.Split('/').Last();
			var script = FindScript(name) ?? FindScript(name + "Handler");
			Action<GameObject> values;
			PrefabValues.TryGetValue(name, out values);
			Func<GameObject> make = () => { var g = Build(name, script == null ? new Type[0] : new[] { script }, false); if (values != null) values(g); return g; };
			p = Build(name, script == null ? new Type[0] : new[] { script }, true);
			if (values != null) values(p);
			p.activeSelfFlag = true;
			p.prefabFactory = make;
			return prefabs[path] = p;
		}

		internal static Object Instantiate(Object original)
		{
			var sourceGo = original as GameObject ?? ((Component)original).gameObject;
			GameObject made;
			if (sourceGo.prefabFactory != null)
			{
				made = sourceGo.prefabFactory();
				made.activeSelfFlag = sourceGo.activeSelfFlag;
			}
			else made = Clone(sourceGo);
			made.name = sourceGo.name + "(Clone)";
			roots.Add(made);
			if (made.activeInHierarchy) Activated(made);
			if (original is Component) return made.components[sourceGo.components.IndexOf((Component)original)];
			return made;
		}

		// Copies an object tree; references to objects inside the tree point at the copies.
		static GameObject Clone(GameObject source)
		{
			var map = new Dictionary<Object, Object>();
			Func<GameObject, Transform, GameObject> copy = null;
			copy = (g, parent) =>
			{
				var n = new GameObject(g.name, false) { activeSelfFlag = g.activeSelfFlag, placeholder = g.placeholder };
				if (parent == null) n.activeSelfFlag = false;
				map[g] = n; map[g.transform] = n.transform;
				var t = n.transform;
				t.localPosition = g.transform.localPosition; t.localRotation = g.transform.localRotation; t.localScale = g.transform.localScale;
				if (parent != null) { t.parentT = parent; parent.children.Add(t); }
				foreach (var c in g.components.Skip(1)) map[c] = AddComponent(n, c.GetType(), false);
				foreach (var ch in g.transform.children) copy(ch.go, t);
				return n;
			};
			var root = copy(source, null);
			foreach (var pair in map.ToList())
			{
				if (!(pair.Key is Component) || pair.Key is Transform) continue;
				for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component) && type != null; type = type.BaseType)
					foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.Name == "go") continue;
						var v = f.GetValue(pair.Key);
						Object mapped;
						if (v is Object && map.TryGetValue((Object)v, out mapped)) v = mapped;
						f.SetValue(pair.Value, v);
					}
			}
			root.activeSelfFlag = source.activeSelfFlag;
			return root;
		}

		internal static Component AddComponent(GameObject go, Type type, bool life)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && go.components.All(c => !rc.m_Type0.IsInstanceOfType(c))) AddComponent(go, rc.m_Type0, life);
			var comp = (Component)Activator.CreateInstance(Concrete(type), true);
			comp.go = go;
			go.components.Add(comp);
			if (life && comp is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)comp);
			return comp;
		}

		// A blank component on a placeholder that a script asked for.
		internal static Component BlankComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || (type.IsAbstract && Concrete(type) == type)) return null;
			var c = AddComponent(go, type, false);
			Fill(c, 1);
			if (c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
			return c;
		}

		static Type Concrete(Type type)
		{
			if (!type.IsAbstract) return type;
			return ScriptAssemblies.Concat(new[] { typeof(Engine).Assembly }).SelectMany(a => a.GetTypes())
				.Where(t => type.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).OrderBy(t => t.Name).FirstOrDefault() ?? type;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		// The placeholder rule: unset serialized references get blank objects named after the field;
		// arrays and lists of engine objects get PlaceholderCount of them, other collections none.
		static void Fill(object target, int depth)
		{
			var owner = target as Component;
			for (var type = target.GetType(); type != null && type != typeof(object) && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					var ft = f.FieldType;
					var v = f.GetValue(target);
					if (typeof(Object).IsAssignableFrom(ft))
					{
						if ((Object)v == null && owner != null && depth < PlaceholderDepth) f.SetValue(target, Blank(ft, f.Name, owner, depth));
					}
					else if (ft.IsArray && v != null && typeof(Object).IsAssignableFrom(ft.GetElementType()) && owner != null && depth < PlaceholderDepth)
					{
						// An array made in code, its entries left for the scene to set.
						var arr = (Array)v;
						for (int i = 0; i < arr.Length; i++)
							if ((Object)arr.GetValue(i) == null) arr.SetValue(Blank(ft.GetElementType(), f.Name + i, owner, depth), i);
					}
					else if (ft.IsArray && v == null)
					{
						var et = ft.GetElementType();
						bool objects = typeof(Object).IsAssignableFrom(et) && owner != null && depth < PlaceholderDepth;
						var arr = Array.CreateInstance(et, objects ? PlaceholderCount : 0);
						for (int i = 0; i < arr.Length; i++) arr.SetValue(Blank(et, f.Name + i, owner, depth), i);
						f.SetValue(target, arr);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && v == null)
					{
						var list = (System.Collections.IList)Activator.CreateInstance(ft);
						var et = ft.GetGenericArguments()[0];
						if (typeof(Object).IsAssignableFrom(et) && owner != null && depth < PlaceholderDepth)
							for (int i = 0; i < PlaceholderCount; i++) list.Add(Blank(et, f.Name + i, owner, depth));
						f.SetValue(target, list);
					}
					else if (ft == typeof(string) && v == null) f.SetValue(target, "");
					else if (v == null && ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < PlaceholderDepth)
					{
						var o = Activator.CreateInstance(ft);
						f.SetValue(target, o);
						Fill(o, depth + 1);
					}
				}
		}

		/// <summary>A blank object of the type, named so, below the owner, as a scene's placeholder.</summary>
		public static Object Placeholder(Type type, string name, Component owner) { return Blank(type, name, owner, 0); }

		static Object Blank(Type type, string name, Component owner, int depth)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				if (type.IsAbstract) return null;
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			// A collider sits on its owner's object, where a button needs it.
			if (typeof(Collider).IsAssignableFrom(type) && !type.IsAbstract && owner != null)
				return owner.gameObject.GetComponents<Collider>().FirstOrDefault(c => type.IsInstanceOfType(c)) ?? AddComponent(owner.gameObject, type, false);
			var go = new GameObject(name, false) { placeholder = true };
			go.transform.parentT = owner.transform;
			owner.transform.children.Add(go.transform);
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(Component) || (type.IsAbstract && Concrete(type) == type)) return go.transform;
			var c = AddComponent(go, type, false);
			foreach (var each in go.components.ToList()) Fill(each, depth + 1);
			return c;
		}

		internal static void Activated(GameObject go)
		{
			foreach (var g in ActiveSubtree(go).ToList())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
					if (!mb.destroyed && g.activeInHierarchy) Wake(mb);
		}

		internal static void Deactivated(GameObject go)
		{
			foreach (var g in ActiveSubtree(go).ToList())
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					StopCoroutines(mb, c => true);
					if (mb.awoken && mb.enabledFlag && !mb.destroyed) Call(mb, "OnDisable");
				}
		}

		static IEnumerable<GameObject> ActiveSubtree(GameObject go)
		{
			yield return go;
			foreach (var c in go.transform.children.ToList())
				if (c.go.activeSelfFlag)
					foreach (var g in ActiveSubtree(c.go)) yield return g;
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivated(go);
				foreach (var g in Subtree(go).ToList())
				{
					g.destroyed = true;
					foreach (var c in g.components) { c.destroyed = true; if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c, x => true); }
				}
				var t = go.transform;
				if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(go);
				return;
			}
			var comp = obj as Component;
			if (comp != null && !(comp is Transform))
			{
				var mb = comp as MonoBehaviour;
				if (mb != null && mb.awoken && mb.enabledFlag && comp.go.activeInHierarchy) Call(mb, "OnDisable");
				comp.destroyed = true;
				comp.go.components.Remove(comp);
				if (mb != null) StopCoroutines(mb, x => true);
				return;
			}
			obj.destroyed = true;
		}

		public static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = type.FullName + "/" + name + "/" + parameters;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters && !x.IsGenericMethodDefinition);
			return methods[key] = m;
		}

		/// <summary>Calls a message method by name, as Unity does; an exception is logged, not thrown.</summary>
		internal static bool Call(MonoBehaviour mb, string name, params object[] args)
		{
			var m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return false;
			Invoke(mb, m, args);
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(mb, args.Length == 0 ? null : args);
				if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, null);
			}
			catch (TargetInvocationException e) { Fail(e.InnerException); }
			catch (ArgumentException e) { Fail(e); }
		}

		static void Fail(Exception e)
		{
			Errors.Add(e.ToString());
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static bool SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool any = false;
			if (go.activeInHierarchy)
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				{
					var m = (hasValue ? FindMethod(mb.GetType(), name, 1) : null) ?? FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1);
					if (m == null) continue;
					any = true;
					Invoke(mb, m, m.GetParameters().Length == 0 ? new object[0] : new[] { value });
				}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, name);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Fail(e); c.done = true; return; }
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				// Stopped from inside its own step (its object deactivated, say).
				if (c.done) return;
				var cur = top.Current;
				if (cur is IEnumerator) { c.stack.Push((IEnumerator)cur); continue; }
				c.Wait(cur);
				return;
			}
		}

		/// <summary>Stops the owner's coroutines that match; a stopped one is done and steps no more.</summary>
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time)
		{
			invocations.Add(new Invocation { owner = owner, name = name, at = Time.time + time });
		}
	}
}

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		float resumeAt;
		int resumeFrame;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name) { this.owner = owner; methodName = name; stack.Push(routine); }
		internal void Wait(object what)
		{
			waitFor = what as Coroutine;
			resumeAt = what is WaitForSeconds ? Time.time + ((WaitForSeconds)what).seconds - 1e-4f : 0;
			resumeFrame = Time.frameCount + 1;
		}
		internal bool Ready()
		{
			if (waitFor != null) return waitFor.done;
			return Time.frameCount >= resumeFrame && Time.time >= resumeAt;
		}
	}
}
