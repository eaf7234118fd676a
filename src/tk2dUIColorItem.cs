/*
 * Tints colored components on press and restores them on release. Invalidate gathers the target's
 * color-bearing component, and optionally those of all descendants, into a dictionary. For each
 * one it stores the color read at that moment as the up color, together with a down color. Press
 * and release each build a sequence that tweens every entry at once. Awake runs Invalidate before
 * OnEnable's Reset writes the up colors back.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using DorvoTec;

public class tk2dUIColorItem : MonoBehaviour
{
	public  GameObject 					target;
	public  bool						includeChildren;
	
	
	public struct ColorSet {
		public Color upColor, downColor;
		
		public ColorSet(Color _upColor, Color _downColor) {
			upColor = _upColor;
			downColor = _downColor;
		}
	}
	/// <summary>
	/// Down color for the target and for descendants that have no tk2dUIColorItem of their own.
	/// </summary>
	public  Color 						downColor = Color.white;
	public  float 						tweenDuration = 0.3f;

	//colorを持つ色んなクラスに対応できるよう、配列コレクションにColorSetをぶちこもう
	private Dictionary<object, ColorSet> colorObjects = new Dictionary<object, ColorSet>();
	private Sequence					seq;
	

	private tk2dUIItem 					uiItem;
	
	void Awake() {
		
		uiItem = GetComponent<tk2dUIItem>();
		
		if(target == null)		target = gameObject;
		Invalidate();
	}

	void OnEnable() {
		if(target == null)	return;
		
		if(uiItem != null) {
			uiItem.OnDown += ButtonDown;
			uiItem.OnUp   += ButtonUp;
		}
		
		Reset();
	}
	
	void OnDisable() {
		if(uiItem != null) {
			uiItem.OnDown -= ButtonDown;
			uiItem.OnUp   -= ButtonUp;
		}
	}
	
	void ButtonDown() {
		// The running sequence is killed first so the old and new tweens don't drive the same
		// colors.
		if(seq != null && !seq.destroyed) {
			seq.Kill();
			seq = null;
		}
		
		seq = new Sequence();
		foreach(object obj in colorObjects.Keys) {
			// Every tween is inserted at time 0, so all colors change together over tweenDuration.
			seq.Insert(0f, HOTween.To(obj, tweenDuration, "color", colorObjects[obj].downColor));
		}
		seq.Play();
	}
	
	void ButtonUp() {
		if(seq != null && !seq.destroyed) {
			seq.Kill();
			seq = null;
		}
		
		seq = new Sequence();
		foreach(object obj in colorObjects.Keys) {
			seq.Insert(0f, HOTween.To(obj, tweenDuration, "color", colorObjects[obj].upColor));
		}
		seq.Play();
	}
	
	
	//****************************************************************//
	//	ターゲットとなるオブジェクトの色を探索
	//	複数セットしていたとしてもinvalidateすれば大丈夫、、ハズ
	public void Invalidate() {
		colorObjects.Clear();
		
		//まずはターゲットのオブジェクトを取得
		object component = GetColorComponent(target);
		Color c;
		// The up color is whatever the component shows now, so calling Invalidate mid-press would
		// store the tinted color as the up color.
		if(component != null && DKTool.GetMemberValue(component, "color", out c))	colorObjects.Add(component, new ColorSet(c, downColor));
		
		
		//子オブジェクトの取得
		if(includeChildren) {
			Transform[] trans = target.transform.GetChildren();
			if(trans != null)	{
				for(int i=0; i<trans.Length; i++) {
					component = GetColorComponent(trans[i].gameObject);
					if(component != null && DKTool.GetMemberValue(component, "color", out c)) {
						tk2dUIColorItem child = trans[i].GetComponent<tk2dUIColorItem>();
						if(child == null) {
							colorObjects.Add(component, new ColorSet(c, downColor));
						}
						else {
							// A descendant with its own tk2dUIColorItem supplies its own
							// downColor.
							colorObjects.Add(component, new ColorSet(c, child.downColor));
						}
					}
				}
			}
		}
	}
	void Reset() {
		foreach(object obj in colorObjects.Keys) {
			DKTool.SetMemberValue(obj, "color", colorObjects[obj].upColor);
		}
	}
	
	object GetColorComponent(GameObject go) {
		//リファレンスチェック
		if(go.GetComponent<Renderer>() == null)					return null;
		if(go.GetComponent<Renderer>().sharedMaterial == null)	return null;
		
		//以下、Colorパラメータを持っている確率高いような順位でぶっこんでいきましょう
		object rt;
		rt = go.GetComponent<tk2dBaseSprite>();
		if(rt == null) 	rt = go.GetComponent<tk2dTextMesh>();
		if(rt == null) 	rt = go.GetComponent<TextMesh>();
		// The last resort is the renderer's material, used when its shader has _Color.
		// Renderer.material gives this renderer its own material instance.
		if(rt == null && go.GetComponent<Renderer>().sharedMaterial.HasProperty("_Color")) 	rt = go.GetComponent<Renderer>().material;
		
		return rt;
	}
}
