/*
 * Pooled particle effect object. Each public Show or Play method first calls the private Reset to
 * move it into place and stop every particle system, then swaps renderer materials or colours and
 * starts only the systems it needs. Most methods then schedule Recycle with Invoke, so the object
 * returns to BMPool after 0.5 to 2 seconds. The material and colour arrays are indexed directly,
 * either by the caller's index or by fixed slots up to 11. Those arrays must therefore be long
 * enough in the inspector.
 */
using UnityEngine;
using Holoville.HOTween;

public class BlockCrash : BMRecycler {
	public ParticleSystem piece1 = null;
	public ParticleSystem piece2 = null;
	public ParticleSystem piece3 = null;
	public ParticleSystem powder1 = null;
	public ParticleSystem powder2 = null;
	public ParticleSystem circle1 = null;
	public ParticleSystem changeColor = null;
	public ParticleSystem booster = null;
	public ParticleSystem boosterStar = null;
	public ParticleSystem hammerParticle = null;
	public ParticleSystem swipe = null;
	public SpecialEffect2 specialEffect = null;
	public GameObject hammer = null;

	public Material circleMaterial = null;
	public Material[] colorMaterials = null;
	public Material[] pieceMaterials = null;
	public Material[] icingColorMaterials = null;
	public Color[] colors = null;

	/// <summary>
	/// Puts the effect at the given x and y with z forced to zPos (default -50) and restores unit
	/// scale. It also stops every particle system and hides the special effect and the hammer, so a
	/// reused instance starts blank.
	/// </summary>
	private void Reset(Vector3 position, float zPos = -50f) {
		Vector3 pos = position;
		pos.z = zPos;

		transform.position = pos;
		transform.localScale = Vector3.one;
		
		// ShowEffectJamJar turns looping on for piece1, so switching it off here stops a recycled
		// instance from looping in a later effect.
		piece1.loop = false;
		piece1.Stop ();
		piece2.Stop ();
		piece3.Stop ();
		powder1.Stop ();
		powder2.Stop ();
		circle1.Stop ();
		changeColor.Stop ();
		booster.Stop ();
		boosterStar.Stop ();
		hammerParticle.Stop ();
		swipe.Stop ();
		specialEffect.gameObject.SetActive(false);
		hammer.gameObject.SetActive(false);
	}

	public void ShowEffectTouch(Vector3 position) {
		// Touch and swipe effects sit 5 units past the input position's z instead of at the fixed
		// -50.
		this.Reset(position, position.z + 5);
		
		circle1.startColor = Color.white;
		circle1.GetComponent<Renderer>().material = circleMaterial;
		circle1.Play ();

		Invoke("Recycle", 1f);
	}

	public void ShowEffectSwipe(Vector3 position, JMF_DIRECTION dir) {
		this.Reset(position, position.z + 5);
		
		swipe.startColor = Color.white;

		// Any other direction value leaves the swipe at whatever rotation its last use set.
		switch (dir) {
		case JMF_DIRECTION.RIGHT:
			swipe.transform.localRotation = Quaternion.Euler(0, 90, 0);
			break;
		case JMF_DIRECTION.LEFT:
			swipe.transform.localRotation = Quaternion.Euler(0, -90, 0);
			break;
		case JMF_DIRECTION.DOWN:
			swipe.transform.localRotation = Quaternion.Euler(90, 0, 0);
			break;
		case JMF_DIRECTION.UP:
			swipe.transform.localRotation = Quaternion.Euler(-90, 0, 0);
			break;
		}
		
		swipe.Play ();
		
		Invoke("Recycle", 1f);
	}

	public void ShowEffectColorIcing(Vector3 position, int index) {
		this.Reset(position);
		
		// index selects matching entries in icingColorMaterials and colors, so both arrays need an
		// entry at that index.
		piece2.GetComponent<Renderer>().material = icingColorMaterials[index];
		circle1.GetComponent<Renderer>().material = circleMaterial;
		powder1.startColor = colors[index];
		circle1.startColor = colors[index];
		
		powder1.Play ();
		piece2.Play ();
		circle1.Play ();
		
		Invoke("Recycle", 1f);
	}

	public void ShowEffectChangeColor (Vector3 position) {
		this.Reset(position);

		changeColor.Play ();
		
		Invoke("Recycle", 1f);
	}

	public void ShowEffectTimeBomb (Vector3 position, int index) {
		this.Reset(position);
		piece1.GetComponent<Renderer>().material = colorMaterials[index];
		// Slot 8 of pieceMaterials is the same one ShowEffectCollect05 uses as its first material.
		piece2.GetComponent<Renderer>().material = pieceMaterials[8];
		circle1.startColor = colors[index];
		
		piece1.Play ();
		piece2.Play ();
		circle1.Play ();
		
		Invoke("Recycle", 1f);
	}

	/// <summary>
	/// Each collect variant uses a consecutive pair of pieceMaterials slots: 01 uses 0 and 1, 02
	/// uses 2 and 3, and so on up to 05, which uses 8 and 9.
	/// </summary>
	public void ShowEffectCollect01(Vector3 position) {
		this.PlayBasicEffect(position, 0, 1);
	}

	public void ShowEffectCollect02(Vector3 position) {
		this.PlayBasicEffect(position, 2, 3);
	}
	public void ShowEffectCollect03(Vector3 position) {
		this.PlayBasicEffect(position, 4, 5);
	}
	public void ShowEffectCollect04(Vector3 position) {
		this.PlayBasicEffect(position, 6, 7);
	}
	public void ShowEffectCollect05(Vector3 position) {
		this.PlayBasicEffect(position, 8, 9);
	}

	public void ShowEffectCandyTree(Vector3 position) {
		this.Reset(position);
		
		piece2.GetComponent<Renderer>().material = pieceMaterials[10];
		piece2.Play ();
		
		piece3.GetComponent<Renderer>().material = pieceMaterials[10];
		piece3.Play ();
		
		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectHoneyBread(Vector3 position) {
		this.Reset(position);
		
		piece1.GetComponent<Renderer>().material = pieceMaterials[11];
		piece1.Play ();
		
		Invoke("Recycle", 1f);
	}
	
	public void PlayHoneyLine(Vector3 position, int blockCount, bool isHorizontal, float duration = 0.5f) {
		this.Reset(position);

		specialEffect.gameObject.SetActive(true);
		// The length passed on is 64 per block, so 3 blocks give 192.
		specialEffect.PlayHoneyLine(64 * blockCount, isHorizontal, duration);
		
		Invoke("Recycle", 1f);
	}

	public void ShowEffectShovel(Vector3 position) {
		this.Reset(position);
		
		booster.Play();
		boosterStar.Play();
	}

	public void PlayHammer(Vector3 fromPos, Vector3 toPos) {
		this.Reset(fromPos);

		// The landing z matches Reset's default of -50, so the hammer ends at the depth it started
		// at. toPosition hovers 2 units above the target.
		toPos.z = -50;
		Vector3 toPosition = toPos;
		toPosition.y += 2f;
		hammer.transform.localRotation = Quaternion.Euler(0, 0, 0);
		hammer.SetActive (true);

		// Runs when the sequence ends: it plays the combo sound, hides the hammer and fires the
		// impact particles.
		Sequence s = new Sequence(
			new SequenceParms()
				.OnComplete(() => { 
					BMSoundHelper.Play("combo1", false, 1f); 
					hammer.SetActive(false);
					powder2.Play ();
					hammerParticle.Play ();
				})
		);

		// From 0 to 0.8 s the whole effect rises toward the point above the target while growing
		// to three times its size.
		s.Insert (0, HOTween.To (transform, 0.8f, new TweenParms().Prop ("position", toPosition)));
		s.Insert (0, HOTween.To (transform, 0.8f, new TweenParms().Prop ("localScale", Vector3.one * 3f)));

		// At 1 s it drops to the target in 0.1 s and shrinks back to unit scale. At the same time
		// the hammer tilts 30 degrees on z, relative to its current rotation.
		s.Insert (1, HOTween.To (transform, 0.1f, new TweenParms().Prop ("position", toPos)));
		s.Insert (1, HOTween.To (transform, 0.1f, new TweenParms().Prop ("localScale", Vector3.one)));
		s.Insert (1, HOTween.To (hammer.transform, 0.1f, new TweenParms().Prop ("localRotation", new Vector3 (0, 0, 30), true)));

		s.Play();

		// The 2 s delay leaves time after the 1.1 s sequence for the impact particles before the
		// object is recycled.
		Invoke ("Recycle", 2f);
	}

	/// <summary>
	/// Shared by the collect effects: shows two piece materials and recycles after 0.6 s.
	/// </summary>
	private void PlayBasicEffect(Vector3 position, int material1, int material2) {
		this.Reset(position);
		
		piece2.GetComponent<Renderer>().material = pieceMaterials[material1];
		piece3.GetComponent<Renderer>().material = pieceMaterials[material2];
		piece2.Play ();
		piece3.Play ();
		
		Invoke("Recycle", 0.6f);
	}

	public void ShowEffectJamJar(Vector3 position, int index) {
		this.Reset(position);

		piece1.GetComponent<Renderer>().material = colorMaterials[index];
		piece1.Play ();
		piece1.loop = true;
		
		Invoke("Recycle", 0.5f);
	}

	/// <summary>
	/// Called by name through Invoke; returns this object to BMPool.
	/// </summary>
	public void Recycle() {
		BMPool.Abandon(this.gameObject);
	}
}
