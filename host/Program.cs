// The start: does the Unity player's part. It holds the build list, loads the first scene, runs
// frames and reads typed lines (from its arguments, else standard input) that stand in for the
// touch screen. README.md lists the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public static class BuildList
{
	/// <summary>The scene the player loads first.</summary>
	public const string First = "Empty";

	/// <summary>Each scene of the build and the scripts its root objects carry.</summary>
	public static void Register()
	{
		Engine.BuildList.Clear();
		Engine.PrefabValues.Clear();
		// Star rows hold three stars, the ready popup three boosters, the clear popup three
		// buttons; the quest popups show their quest's rewards.
		Engine.PrefabValues["PlayReadyPopup"] = g => { Entries(g, "PlayReadyPopupHandler", "items", 3); Entries(g, "PlayReadyPopupHandler", "stars", 3); };
		Engine.PrefabValues["PlayOverlay"] = g => Entries(g, "ScoreProgress", "stars", 3);
		Engine.PrefabValues["ClearPopup"] = g =>
		{
			foreach (var field in new[] { "stars", "rewards", "particles", "buttons" }) Entries(g, "ClearPopupHandler", field, 3);
		};
		Engine.PrefabValues["WeekdaysQuestPopup"] = g => Entries(g, "WeekdaysQuestPopupHandler", "rewardItems", 3);
		// The store lists one item of each STOREITEM.
		Engine.PrefabValues["StorePopup"] = g =>
		{
			var kinds = (STOREITEM[])Enum.GetValues(typeof(STOREITEM));
			Entries(g, "StorePopupHandler", "storeItems", kinds.Length);
			var items = g.GetComponent<StorePopupHandler>().storeItems;
			for (int i = 0; i < kinds.Length; i++) items[i].storeItem = kinds[i];
		};
		// A level's chest is taken from the pool when its episode needs one: the prefab holds none.
		Engine.PrefabValues["Level"] = g => { UnityEngine.Object.DestroyImmediate(g.GetComponent<LevelItem>().jewelBox.gameObject); Field(g, "jewelBox", null); };
		// Each of the chest's sprites sits in the object of its state.
		Engine.PrefabValues["JewelBox"] = g =>
		{
			var box = g.GetComponent<JewelBox>();
			box.idleBox.transform.SetParent(box.jewelBoxIdle.transform, false);
			box.openingBox.transform.SetParent(box.jewelBoxOpening.transform, false);
			box.openedBox.transform.SetParent(box.jewelBoxOpened.transform, false);
		};
		Engine.PrefabValues["WeekendQuestAlertPopup"] = g => Entries(g, "WeekendQuestAlertPopupHandler", "rewardItems", 2);
		if (!Engine.ScriptAssemblies.Contains(typeof(EmptyScene).Assembly)) Engine.ScriptAssemblies.Add(typeof(EmptyScene).Assembly);
		Engine.BuildList["Empty"] = new[] { new SceneRoot("Empty", "EmptyScene") };
		Engine.BuildList["Loading"] = new[] { new SceneRoot("Loading", "MainSceneHandler") };
		Engine.BuildList["Loading_Splash"] = new[] { new SceneRoot("Loading_Splash") };
		Engine.BuildList["MainScene"] = new[] { new SceneRoot("MainScene", "MainSceneHandler") };
		Engine.BuildList["WorldScene"] = new[] { new SceneRoot("WorldScene", "WorldSceneHandler") { Setup = WorldSceneValues } };
		// The play scene: one logical scene for map levels, one for the weekday quest, and the
		// board, which both play on.
		Action<GameObject> board = g => Field(g, "gmObject", Engine.FindRoot("GameManager"));
		Engine.BuildList["PlayScene"] = new[] {
			new SceneRoot("PlayScene", "PlaySceneHandler") { Setup = board },
			new SceneRoot("WeekdaysQuestPlayScene", "WeekdaysQuestPlaySceneHandler") { Setup = board },
			new SceneRoot("GameManager", "GameManager")
		};
		// The designer's tools, played in the editor: start the host with --scene.
		Engine.BuildList["LevelTools"] = new[] {
			new SceneRoot("CustomJsonLoader", "CustomJsonLoader") { Setup = g => Field(g, "customSerialize", g.GetComponent<CustomSerialize>()) },
			new SceneRoot("LevelDataFinder", "LevelDataFinder")
		};
		Engine.BuildList["LevelEditor"] = new[] { new SceneRoot("LevelEditor", "LevelEditorSceneHandler") };
		Engine.BuildList["MenuScene"] = new[] { new SceneRoot("MenuScene", "MenuSceneHandler") };
		Engine.BuildList["WeekdaysQuestScene"] = new[] { new SceneRoot("WeekdaysQuestScene", "WeekdaysQuestSceneHandler") };
	}

	/// <summary>Gives a serialized array or list of a prefab's or scene's script as many entries as
	/// the prefab holds: placeholders past that are removed, and missing ones made.</summary>
	public static void Entries(GameObject root, string script, string field, int count)
	{
		var component = root.GetComponentsInChildren<MonoBehaviour>(true).First(c => c.GetType().Name == script);
		var f = component.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
		var entries = ((System.Collections.IEnumerable)f.GetValue(component)).Cast<UnityEngine.Object>().ToList();
		foreach (var extra in entries.Skip(count))
			UnityEngine.Object.DestroyImmediate(extra is Component ? ((Component)extra).gameObject : extra);
		entries = entries.Take(count).ToList();
		while (entries.Count < count) entries.Add(Engine.Placeholder(type, field + entries.Count, component));
		var list = f.FieldType.IsArray ? Array.CreateInstance(type, count) : (System.Collections.IList)Activator.CreateInstance(f.FieldType);
		for (int i = 0; i < count; i++)
		{
			if (list is Array) list[i] = entries[i];
			else list.Add(entries[i]);
		}
		f.SetValue(component, list);
	}

	/// <summary>Sets a serialized field of the root's script.</summary>
	static void Field(GameObject root, string field, object value)
	{
		foreach (var c in root.GetComponents<MonoBehaviour>())
		{
			var f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) f.SetValue(c, value);
		}
	}

	/// <summary>The world map holds one map section per theme, each with its theme index, stacked
	/// along y in theme order. Its bottom and top markers bound the scroll heights that show it:
	/// the view stands 7 below the level it is moved to.</summary>
	static void WorldSceneValues(GameObject root)
	{
		Entries(root, "WorldSceneHandler", "themeObjs", 25);
		var sections = root.GetComponentsInChildren<WorldMapTheme>(true);
		float y = 0f;
		for (int i = 0; i < sections.Length; i++)
		{
			sections[i].themeIndex = i;
			sections[i].Init();
			float height = sections[i].levelPositions.Max(p => p.y) + 3f;
			sections[i].transform.localPosition = new Vector3(0f, y, 0f);
			sections[i].bottom.transform.localPosition = new Vector3(0f, -7f, 0f);
			sections[i].top.transform.localPosition = new Vector3(0f, height - 7f, 0f);
			y += height;
		}
	}
}

public static class Player
{
	/// <summary>Game time that runs after each input, so that what it starts can show.</summary>
	public const float SettleTime = 0.5f;

	public static void Start(string scene = null)
	{
		BuildList.Register();
		Engine.OnMainThread(() =>
		{
			Engine.Start(scene ?? BuildList.First);
			Engine.Run(1f);
		});
	}

	/// <summary>Carries out one typed line, on the main thread, and returns what it prints.</summary>
	public static string Command(string line)
	{
		string said = "";
		Engine.OnMainThread(() => said = Execute(line));
		return said;
	}

	static string Execute(string line)
	{
		var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
		switch (parts[0])
		{
			case "wait":
				Engine.Run(parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f);
				return "";
			case "tap":
				if (parts.Length < 2 || !parts[1].Contains(".")) return "usage: tap Handler.Method [path]";
				var said = Tap(parts[1].Substring(0, parts[1].LastIndexOf('.')), parts[1].Substring(parts[1].LastIndexOf('.') + 1), parts.Length > 2 ? parts[2] : null);
				Engine.Run(SettleTime);
				return said;
			case "swipe":
				return Swipe(parts);
			case "press":
				Engine.PressedGuiButton = line.Trim().Substring("press".Length).Trim();
				Engine.Frame();
				return "";
			case "set":
			case "call":
				return Inspector(parts);
			case "back":
				Input.Press(KeyCode.Escape);
				Engine.Run(SettleTime);
				return "";
			case "pause":
			case "resume":
				Engine.SendToAll("OnApplicationPause", parts[0] == "pause");
				Engine.Run(SettleTime);
				return "";
			case "screen":
				return Screen();
			case "quit":
				Quit();
				return "";
			default:
				return "unknown command: " + parts[0];
		}
	}

	/// <summary>Presses a tk2d button wired to the method of the live handler (the last made, or
	/// with "Handler@X" the one on the object named X, or with a text mesh below it reading X).
	/// The item is the one on the object at the path below the handler's (by default the handler's
	/// own object), made blank if absent; an inactive item, one whose colliders are all off, or a locked screen
	/// takes no press.</summary>
	public static string Tap(string handler, string method, string path)
	{
		string objectName = null;
		if (handler.Contains("@"))
		{
			objectName = handler.Substring(handler.IndexOf('@') + 1);
			handler = handler.Substring(0, handler.IndexOf('@'));
		}
		var target = Engine.AllObjects().Where(g => g.activeInHierarchy && (objectName == null || g.name == objectName || Shows(g, objectName)))
			.SelectMany(g => g.GetComponents<MonoBehaviour>()).LastOrDefault(c => c.GetType().Name == handler);
		if (target == null) return "no live " + handler;
		if (Scene.IsLocked) return "the screen is locked: the press is blocked";
		var t = target.transform;
		foreach (var part in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			Transform next = null;
			foreach (Transform child in t) if (child.name == part) { next = child; break; }
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		// A toggle button's own item flips it, and the toggle sends the method its new state.
		var toggle = t.gameObject.GetComponents<tk2dUIToggleButton>().FirstOrDefault();
		string oldToggle = null;
		if (toggle != null)
		{
			if (toggle.uiItem == null)
			{
				toggle.enabled = false;
				toggle.uiItem = t.GetComponent<tk2dUIItem>() ?? t.gameObject.AddComponent<tk2dUIItem>();
				toggle.enabled = true;
			}
			oldToggle = toggle.SendMessageOnToggleMethodName;
			toggle.SendMessageOnToggleMethodName = method;
			method = "";
		}
		var item = toggle != null ? toggle.uiItem : t.GetComponent<tk2dUIItem>() ?? t.gameObject.AddComponent<tk2dUIItem>();
		if (!item.CanClick()) return item.name + " takes no press";
		var wiring = new[] { item.SendMessageOnDownMethodName, item.SendMessageOnUpMethodName, item.SendMessageOnClickMethodName, item.SendMessageOnReleaseMethodName };
		var oldTarget = item.sendMessageTarget;
		item.sendMessageTarget = target.gameObject;
		item.SendMessageOnDownMethodName = item.SendMessageOnUpMethodName = item.SendMessageOnReleaseMethodName = "";
		item.SendMessageOnClickMethodName = method;
		item.SimulateClick();
		if (toggle != null) toggle.SendMessageOnToggleMethodName = oldToggle;
		if (item != null)
		{
			item.sendMessageTarget = oldTarget;
			item.SendMessageOnDownMethodName = wiring[0]; item.SendMessageOnUpMethodName = wiring[1];
			item.SendMessageOnClickMethodName = wiring[2]; item.SendMessageOnReleaseMethodName = wiring[3];
		}
		return "";
	}

	/// <summary>The editor's part for the tools: "set Script.field value" sets a public field of the
	/// live script, as the inspector does; "call Script.Method args" calls a public method.</summary>
	static string Inspector(string[] parts)
	{
		if (parts.Length < 2 || !parts[1].Contains(".")) return "usage: " + parts[0] + " Script.member [values]";
		var script = parts[1].Substring(0, parts[1].IndexOf('.'));
		var member = parts[1].Substring(parts[1].IndexOf('.') + 1);
		var target = Engine.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).LastOrDefault(c => c.GetType().Name == script);
		if (target == null) return "no live " + script;
		var values = parts.Skip(2).ToArray();
		if (parts[0] == "set")
		{
			var f = target.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
			if (f == null || values.Length != 1) return "no field " + member;
			f.SetValue(target, Value(values[0], f.FieldType));
			return "";
		}
		var m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == member && x.GetParameters().Length == values.Length);
		if (m == null) return "no method " + member + " with " + values.Length + " values";
		try { m.Invoke(target, m.GetParameters().Select((p, i) => Value(values[i], p.ParameterType)).ToArray()); }
		catch (TargetInvocationException e) { return "Error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message; }
		return "";
	}

	static object Value(string text, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, text, true);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>swipe X Y DIRECTION: the finger drags the piece at column X, row Y (from the top
	/// left, 0 to 8) up, down, left or right, through the piece's PieceTracker.</summary>
	static string Swipe(string[] parts)
	{
		int x, y;
		JMF_DIRECTION direction;
		if (parts.Length < 4 || !int.TryParse(parts[1], out x) || !int.TryParse(parts[2], out y) || !Enum.TryParse(parts[3], true, out direction))
			return "usage: swipe X Y up|down|left|right";
		var gm = JMFUtils.GM;
		if (gm == null || gm.CurrentLevel == null) return "no board";
		if (x < 0 || y < 0 || x >= GameManager.Width || y >= GameManager.Height) return "no such cell";
		var piece = gm[x, y].Piece;
		var tracker = piece == null || piece.GO == null ? null : piece.GO.GetComponent<PieceTracker>();
		bool swapped = tracker != null && tracker.Swipe(direction);
		Engine.Run(SettleTime);
		return swapped ? "" : "no swap";
	}

	/// <summary>The board as rows of letters: the first letter of each jewel's colour (in lower case
	/// for a chameleon), T for a treasure, * for another piece, . for an empty cell, # for a cell a
	/// panel fills (a jam jar, a lava cake plate) and a space for a hole.</summary>
	static string BoardText(GameManager gm)
	{
		var sb = new StringBuilder();
		sb.AppendLine("board: " + gm.State + ", moves left " + gm.RemainingMoves + ", score " + gm.Score + ", stars " + gm.Grade);
		for (int y = 0; y < GameManager.Height; y++)
		{
			sb.Append("  ");
			for (int x = 0; x < GameManager.Width; x++)
			{
				var b = gm[x, y];
				char c = b.PND is EmptyPanel ? ' ' : !b.Panel.IsFillable() ? '#' : !b.IsFilled ? '.' : b.PD is NormalPiece ? ((COLOR_TYPE)b.Piece.ColorIndex).ToString()[0] : b.PD is ChameleonPiece ? char.ToLower(((COLOR_TYPE)b.Piece.ColorIndex).ToString()[0]) : b.PD is TreasurePiece ? 'T' : '*';
				sb.Append(c);
			}
			sb.AppendLine();
		}
		return sb.ToString();
	}

	// A text mesh directly below the object reads the text.
	static bool Shows(GameObject g, string text)
	{
		foreach (Transform child in g.transform)
			if (child.gameObject.activeSelf && child.gameObject.GetComponents<tk2dTextMesh>().Any(m => m.text == text)) return true;
		return false;
	}

	public static void Quit()
	{
		Engine.OnMainThread(() => Engine.SendToAll("OnApplicationQuit"));
		PlayerPrefs.Save();
		Application.Quit();
	}

	/// <summary>The scene, and every active object with its scripts, text and sprite name.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene: " + Application.loadedLevelName + (Scene.CurrentScene() != "" ? " (" + Scene.CurrentScene() + ")" : "") + (Scene.IsLocked ? ", locked" : ""));
		sb.AppendLine("popups: " + string.Join(", ", Scene.OpenPopups()) + (Scene.QueuedPopups().Length > 0 ? " (queued: " + string.Join(", ", Scene.QueuedPopups()) + ")" : ""));
		sb.AppendLine("overlays: " + string.Join(", ", Scene.Overlays()));
		var gm = JMFUtils.GM;
		if (gm != null && gm.CurrentLevel != null) sb.Append(BoardText(gm));
		foreach (var root in Engine.AllObjects().Where(g => g.transform.parent == null).ToList())
			Describe(root.transform, 0, sb);
		return sb.ToString();
	}

	static void Describe(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf) return;
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		var scripts = t.gameObject.GetComponents<MonoBehaviour>().Select(c => c.GetType().Name).ToList();
		if (scripts.Count > 0) sb.Append(" [").Append(string.Join(", ", scripts)).Append("]");
		foreach (var c in t.gameObject.GetComponents<Component>())
		{
			var text = Member(c, "text");
			if (!string.IsNullOrEmpty(text)) sb.Append(" \"").Append(text).Append("\"");
			var sprite = Member(c, "spriteName");
			if (!string.IsNullOrEmpty(sprite)) sb.Append(" <").Append(sprite).Append(">");
		}
		sb.AppendLine();
		foreach (Transform child in t) Describe(child, depth + 1, sb);
	}

	static string Member(object o, string name)
	{
		var p = o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		if (p != null && p.PropertyType == typeof(string)) return (string)p.GetValue(o);
		var f = o.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
		return f != null && f.FieldType == typeof(string) ? (string)f.GetValue(o) : null;
	}
}

public static class Program
{
	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string scene = null;
		var lines = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else lines.Add(args[i]);
		}
		Engine.SceneLoaded += name => Console.WriteLine("(scene " + name + " loaded)");
		// The device's region, language and network, as a phone has them (README, Settings).
		SystemLanguage language;
		NetworkReachability network;
		Engine.Region = Environment.GetEnvironmentVariable("DEVICE_REGION") ?? "";
		if (Enum.TryParse(Environment.GetEnvironmentVariable("DEVICE_LANGUAGE"), true, out language)) Engine.Language = language;
		if (Enum.TryParse(Environment.GetEnvironmentVariable("DEVICE_NETWORK"), true, out network)) Engine.Reachability = network;
		Player.Start(scene);
		IEnumerable<string> input = lines.Count > 0 ? lines : ReadLines(Console.In);
		foreach (var line in input)
		{
			if (Engine.QuitRequested) break;
			Console.WriteLine("> " + line);
			var output = Player.Command(line);
			if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
		}
		if (!Engine.QuitRequested) Player.Quit();
		return 0;
	}

	static IEnumerable<string> ReadLines(TextReader reader)
	{
		string line;
		while ((line = reader.ReadLine()) != null) yield return line;
	}
}
