using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools instances of the prefabs in Resources by name. GetItem hands out a free instance (or a new
/// one) under the parent, active, with its recyclers Reset; Abandon Releases it, deactivates it and
/// keeps it for the next GetItem.
/// </summary>
public static class BMPool
{
	static readonly Dictionary<string, List<GameObject>> free = new Dictionary<string, List<GameObject>>();
	static readonly Dictionary<GameObject, string> names = new Dictionary<GameObject, string>();

	public static T GetItem<T>(string prefabName, Transform parent = null) where T : Component
	{
		return GetItem(prefabName, parent).GetComponent<T>();
	}

	public static GameObject GetItem(string prefabName, Transform parent)
	{
		var go = Take(prefabName);
		go.transform.SetParent(parent, false);
		go.SetActive(true);
		foreach (var r in go.GetComponents<BMRecycler>()) r.Reset();
		return go;
	}

	static GameObject Take(string prefabName)
	{
		List<GameObject> list;
		if (free.TryGetValue(prefabName, out list))
		{
			list.RemoveAll(g => g == null);
			if (list.Count > 0)
			{
				var go = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
				return go;
			}
		}
		return Make(prefabName);
	}

	static GameObject Make(string prefabName)
	{
		var go = (GameObject)Object.Instantiate(Resources.Load(prefabName));
		go.name = prefabName;
		names[go] = prefabName;
		return go;
	}

	/// <summary>Abandoning an object twice, or one that is not pooled, does nothing.</summary>
	public static void Abandon(GameObject go)
	{
		string prefabName;
		if (go == null || !names.TryGetValue(go, out prefabName)) return;
		List<GameObject> list;
		if (!free.TryGetValue(prefabName, out list)) free[prefabName] = list = new List<GameObject>();
		if (list.Contains(go)) return;
		foreach (var r in go.GetComponents<BMRecycler>()) r.Release();
		go.SetActive(false);
		list.Add(go);
	}

	/// <summary>Makes free instances until the prefab's pool holds the count.</summary>
	public static void WarmUpItem(string prefabName, int count)
	{
		List<GameObject> list;
		if (!free.TryGetValue(prefabName, out list)) free[prefabName] = list = new List<GameObject>();
		list.RemoveAll(g => g == null);
		while (list.Count < count)
		{
			var go = Make(prefabName);
			go.SetActive(false);
			list.Add(go);
		}
	}
}
