using UnityEngine;

/// <summary>A behaviour of which one live instance is reached as Instance.</summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<T>();
			return instance;
		}
	}
}
