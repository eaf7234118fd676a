/*
 * Spawns short-lived visual effects for crashed blocks, line clears, bombs, rainbow pieces and
 * smoke. Each effect method asks BMPool for an object by a name built from a fixed prefix and, for
 * colored effects, the lowercased COLOR_TYPE name, passing this transform. It then moves the
 * object with Reset, starts it, and runs a Recycle coroutine on this component that returns the
 * object to the pool after a fixed delay. Combined methods such as ShowCrossXLineEffect and
 * ShowLineBombEffect only call the single ones. Awake stores this instance in the static ins
 * property, where callers reach it.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for ins; whichever instance ran Awake last is the one held.
	/// </summary>
	static EffectManager _this;

	/// <summary>
	/// Indexed by the colorIndex given to ShowRainbowEffect, so its order must match those indices.
	/// </summary>
	public Material[] colorPieceMaterialList;

	public static EffectManager ins
	{
		set
		{
			_this = value;
		}
		get
		{
			return _this;
		}
	}

	void Awake()
	{
		_this = this;
	}
	
	/// <summary>
	/// Keeps x and y but forces z to zPos, -50 by default, and resets scale to one so a reused
	/// pooled object does not keep an earlier scale; rotation is left as it was.
	/// </summary>
	void Reset(GameObject effect, Vector3 position, float zPos = -50)
	{
		Vector3 newPosition = position;
		newPosition.z = zPos;
		effect.transform.position = newPosition;
		effect.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Deactivating this manager's GameObject stops these coroutines, so objects still waiting
	/// would not be returned to the pool.
	/// </summary>
	public IEnumerator Recycle(GameObject obj, float waitTime = 0.5f)
	{
		yield return new WaitForSeconds(waitTime);
		BMPool.Abandon(obj);
	}

	/// <summary>
	/// Returns this manager's own GameObject to the pool, not an effect.
	/// </summary>
	public void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
	
	public void CrashNormalBlock(Vector3 position, int colorIndex)
	{
		// An index with no named COLOR_TYPE member turns into its digits, giving a name such as
		// "Crash_7".
		string color = ((COLOR_TYPE)colorIndex).ToString().ToLower();
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_" + color, transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
	
	public void CrashBlocker(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_blocker", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 0.6f));
	}
	
	public void CrashCage(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_cage", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 0.6f));
	}
	
	public void CrashCake(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_cake", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 0.6f));
	}

	/// <summary>
	/// Durability of 1 or more picks variant 2; below 1 it picks durability + 1, so 0 gives
	/// "Crash_cracker_1".
	/// </summary>
	public void CrashCracker(Vector3 position, int backlayersDurability)
	{
		int value = 0;
		if (backlayersDurability < 1) {
			value = backlayersDurability + 1;
		}
		else {
			value = 2;
		}

		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_cracker_" + value, transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 0.6f));
	}
	
	public void CrashEgg(Vector3 position, int duration)
	{
		DefaultEffect obj;
		// Only exactly 0 uses egg1; every other value, negatives included, uses egg2.
		if (duration == 0) {
			obj = BMPool.GetItem<DefaultEffect>("Crash_egg1", transform);
		}
		else {
			obj = BMPool.GetItem<DefaultEffect>("Crash_egg2", transform);
		}
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 0.6f));
	}
	
	public void CrashHotcake(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_hotcake", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 0.6f));
	}
	
	public void CrashIncreaser(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_increaser", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
	
	public void ShowHorizontalLineEffect(Vector3 position, int colorIndex, bool isBig = false)
	{
		LINE_EFFECT_TYPE type = LINE_EFFECT_TYPE.NORMAL;
		if (isBig) {
			type = LINE_EFFECT_TYPE.BIG;
		}
		
		string color = ((COLOR_TYPE)colorIndex).ToString().ToLower();
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Line_" + color, transform);
		Reset(obj.gameObject, position);
		// Horizontal and vertical lines use the same pooled "Line_" object and differ only in this
		// z rotation.
		obj.transform.localRotation = Quaternion.Euler(0, 0, 90);
		obj.ShowLineEffect(type);
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
	
	public void ShowVerticalLineEffect(Vector3 position, int colorIndex, bool isBig = false)
	{
		LINE_EFFECT_TYPE type = LINE_EFFECT_TYPE.NORMAL;
		if (isBig) {
			type = LINE_EFFECT_TYPE.BIG;
		}
		
		string color = ((COLOR_TYPE)colorIndex).ToString().ToLower();
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Line_" + color, transform);
		Reset(obj.gameObject, position);
		// Setting 0 explicitly matters because Reset leaves rotation alone, and a pooled line may
		// still carry 90 or 45 degrees from an earlier use.
		obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
		obj.ShowLineEffect(type);
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
	
	public void ShowXLineEffect(Vector3 position, int colorIndex, bool isSmall = false)
	{
		LINE_EFFECT_TYPE type = LINE_EFFECT_TYPE.NORMAL;
		if (isSmall) {
			type = LINE_EFFECT_TYPE.SMALL;
		}
		
		string color = ((COLOR_TYPE)colorIndex).ToString().ToLower();
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Line_" + color, transform);
		// Two separate lines are taken and turned +45 and -45 degrees to draw both diagonals;
		// isSmall selects SMALL, not BIG.
		DefaultEffect obj2 = BMPool.GetItem<DefaultEffect>("Line_" + color, transform);
		Reset(obj.gameObject, position);
		Reset(obj2.gameObject, position);
		obj.transform.localRotation = Quaternion.Euler(0, 0, 45);
		obj2.transform.localRotation = Quaternion.Euler(0, 0, -45);
		obj.ShowLineEffect(type);
		obj2.ShowLineEffect(type);
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
		StartCoroutine(Recycle(obj2.gameObject, 1.0f));
	}
	
	public void ShowCrossXLineEffect(Vector3 position, int colorIndex)
	{
		ShowHorizontalLineEffect(position, colorIndex);
		ShowVerticalLineEffect(position, colorIndex);
		ShowXLineEffect(position, colorIndex);
	}
	
	public void ShowBombEffect(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("Crash_bomb", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
	
	public void ShowLineBombEffect(Vector3 position, int colorIndex)
	{
		ShowBombEffect(position);
		ShowHorizontalLineEffect(position, colorIndex, true);
		ShowVerticalLineEffect(position, colorIndex, true);
	}
	
	public void ShowRainbowBombEffect(Vector3 position)
	{
		ShowBombEffect(position);
	}
	
	public void ShowRainbowXEffect(Vector3 position)
	{
		ShowXLineEffect(position, 4, true);
	}
	
	public void ShowRainbowEffect(Vector3 position, int colorIndex)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("RainbowEffect", transform);
		Reset(obj.gameObject, position);
		// An index outside colorPieceMaterialList throws here, before the effect is shown or
		// scheduled for return.
		obj.colorMaterialChangePart.GetComponent<Renderer>().material = colorPieceMaterialList[colorIndex];
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
	
	public void ShowSmokeEffect(Vector3 position)
	{
		DefaultEffect obj = BMPool.GetItem<DefaultEffect>("SmokeEffect", transform);
		Reset(obj.gameObject, position);
		obj.ShowEffect();
		StartCoroutine(Recycle(obj.gameObject, 1.0f));
	}
}
