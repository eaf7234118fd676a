/*
 * Treasure rule for COLLECT05. It plays the matching crash effect, returns effectTime as the wait,
 * and allows spawning while collected plus enabled stays below the level quota.
 */
using UnityEngine;

public class Collect05Piece : TreasurePiece {
	
	public float effectTime = 0.15f;
	
	public override TREASURE_TYPE Type {
		get {
			return TREASURE_TYPE.COLLECT05;
		}
	}
	
	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD) {
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash", null);
		bc.ShowEffectCollect05(gp.Position);
		return effectTime;
	}
	
	public override bool CanSpawn() {
		int realType = (int)Type;
		// For example, with a quota of 2, 1 collected and 1 on the board, 2 < 2 is false, so no
		// more spawn.
		return GM.TreasureCounts[realType] + Collect05.TotalCount < JMFUtils.GM.CurrentLevel.sinkers[realType];
	}
}
