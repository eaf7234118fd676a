using UnityEngine;

/// <summary>A kind of piece, by the numbers of the level files.</summary>
public class PieceDefinition : MonoBehaviour
{
	public GameManager GM { get { return JMFUtils.GM; } }

	/// <summary>The prefab's name, where it is not the kind's own.</summary>
	public string moldName;

	/// <summary>The prefab (in Resources) of the piece in a colour; its name is the pool key.</summary>
	public virtual GameObject GetMold(int colorIndex)
	{
		return (GameObject)Resources.Load(MoldName(colorIndex));
	}

	protected virtual string MoldName(int colorIndex) { return string.IsNullOrEmpty(moldName) ? GetType().Name : moldName; }

	/// <summary>Sets up the object made for a piece of the kind.</summary>
	public virtual void OnMade(GamePiece piece) { }

	/// <summary>A line of three or more of one colour of such pieces is a match.</summary>
	public virtual bool IsMatchable { get { return false; } }

	/// <summary>The player can swap it.</summary>
	public virtual bool IsSwappable { get { return true; } }

	/// <summary>Shows its destruction and returns how long that takes.</summary>
	public virtual float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD) { return 0f; }

	/// <summary>Whether another piece of the kind may be made now.</summary>
	public virtual bool CanSpawn() { return true; }
}
