/*
 * Treasure rule for COLLECT04. On destroy it plays the matching crash effect, and it allows
 * spawning only while the collected count plus the count on the board stays under the level quota.
 */
using UnityEngine;

public class Collect04Piece : TreasurePiece {

	public float effectTime = 0.15f;

	public override TREASURE_TYPE Type {
		get {
			return TREASURE_TYPE.COLLECT04;
		}
	}

	public override float ShowDestroyEffect(GamePiece gp, PieceDefinition hitPD) {
		BlockCrash bc = BMPool.GetItem<BlockCrash>("BlockCrash", null);
		bc.ShowEffectCollect04(gp.Position);
		return effectTime;
	}

	public override bool CanSpawn() {
		int realType = (int)Type;
		// For example, with a quota of 3, 1 collected and 1 enabled on the board, 2 < 3, so one
		// more may spawn.
		return GM.TreasureCounts[realType] + Collect04.TotalCount < JMFUtils.GM.CurrentLevel.sinkers[realType];
	}
}
