/*
 * Board block that adds a PieceTracker and BoxCollider in Awake when either is missing, re-enables
 * both in Reset, disables both in Release, and kills any tween on its transform in both cases.
 */
using UnityEngine;
using Holoville.HOTween;

public class Block : BMRecycler {

	public bool isShinable = false;

	public GamePiece Owner {
		get;
		set;
	}

	public PieceTracker PT {
		get;
		private set;
	}

	public BoxCollider BC {
		get;
		private set;
	}

	private void Awake() {
		PT = GetComponent<PieceTracker>();
		if (PT == null) {
			PT = this.gameObject.AddComponent<PieceTracker>();
		}

		BC = GetComponent<BoxCollider>();
		if (BC == null) {
			BC = this.gameObject.AddComponent<BoxCollider>();
		}
	}
	
	public override void Reset() {
		base.Reset();

		if (PT != null) {
			PT.enabled = true;
		}
		
		if (BC != null) {
			BC.enabled = true;
		}

		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (null != sr) {
			// Shinable blocks go back to half-bright grey and others to white, which clears any
			// tint left from an earlier use.
			sr.color = (isShinable) ? 
				new Color(0.5f, 0.5f, 0.5f, 1.0f) : 
				Color.white;
		}

		HOTween.Kill(transform);
	}

	public override void Release() {
		base.Release();

		if (PT != null) {
			PT.enabled = false;
		}
		
		if (BC != null) {
			BC.enabled = false;
		}

		HOTween.Kill(transform);
	}
}
