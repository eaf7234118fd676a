using UnityEngine;

/// <summary>Takes the player's swipe on a piece and hands it to the board; disabled, it takes none.</summary>
public class PieceTracker : MonoBehaviour
{
	public GamePiece Piece { get; set; }

	public bool Swipe(JMF_DIRECTION direction)
	{
		if (!enabled || Piece == null) return false;
		return JMFUtils.GM.Swipe(Piece, direction);
	}
}
