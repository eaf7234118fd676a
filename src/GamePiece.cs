using UnityEngine;

/// <summary>A piece on the board: its kind, colour, cell and object.</summary>
public class GamePiece
{
	public PieceDefinition PD;
	public int ColorIndex;
	public Board Owner;
	public GameObject GO;

	public Vector3 Position { get { return GO != null ? GO.transform.position : Owner.Position; } }
}
