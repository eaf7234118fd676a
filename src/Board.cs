using UnityEngine;

/// <summary>One cell of the 9x9 board: x from the left, y from the top.</summary>
public class Board
{
	public readonly int X, Y;
	readonly GameManager gm;

	public PanelDefinition PND { get { return Panel.PND; } }
	public BoardPanel Panel;
	public GamePiece Piece;

	public Board(GameManager gm, int x, int y)
	{
		this.gm = gm;
		X = x;
		Y = y;
	}

	public Point PT { get { return new Point(X, Y); } }
	public bool IsFilled { get { return Piece != null; } }
	public PieceDefinition PD { get { return Piece == null ? null : Piece.PD; } }

	public Vector3 LocalPosition { get { return new Vector3((X - 4) * gm.Size, (4 - Y) * gm.Size, 0); } }
	public Vector3 Position { get { return gm.transform.TransformPoint(LocalPosition); } }

	/// <summary>Puts a new piece of the kind and colour here, in place of the one here.</summary>
	public void ResetPiece(PieceDefinition pd, int colorIndex)
	{
		gm.RemovePiece(this);
		gm.MakePiece(this, pd, colorIndex);
	}
}
