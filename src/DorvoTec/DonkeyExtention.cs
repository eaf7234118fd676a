/*
 * Unity extension methods that walk hierarchies with an explicit stack. They compute the combined
 * renderer bounds of a hierarchy, remove all components of one type, and collect descendants or
 * their components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DorvoTec {
	public static class DonkeyExtention {
		
		//****************************************************************//
		//	GetBoundsRecursive for everyone in the world no matter what!!
		public static Bounds GetBoundsRecursive(this GameObject go, bool keepCenter = false) {
			if(go.activeSelf == false) {
				Debug.LogError("Can't calculate bounds from deactivated GameObject.");
				return new Bounds();
			}
			
			Bounds bounds = new Bounds();
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(go.transform);
			// Inactive objects are skipped before their children are pushed, so an entire inactive
			// branch is left out.
			while(stack.Count > 0) {
				Transform t = stack.Pop();
				//activeSelfがfalseで呼ばれてもOKにしたい場合は下記行をコメントアウト
				if(t.gameObject.activeSelf == false)	continue;
				
				Renderer r = t.GetComponent<Renderer>();
				if(r != null) {
					// A default Bounds stands for "nothing found yet", and the first renderer
					// seeds the box at its own center with zero size. With no renderer at all, the
					// default Bounds is returned.
					if(bounds == new Bounds()) {
						bounds = new Bounds(r.bounds.center, Vector3.zero);
					}
					bounds.Encapsulate(r.bounds.max);
					bounds.Encapsulate(r.bounds.min);
				}
				for(int i=0; i<t.childCount; i++) {
					stack.Push(t.GetChild(i));
				}
			}
			if(keepCenter == true) {
				// Reflects the center through the object's position: position (0,0,0) with center
				// (1,0,0) gives (-1,0,0).
				bounds.center = go.transform.position -(bounds.center - go.transform.position);
			}
			return bounds;
		}
		
		//****************************************************************//
		//	特定のコンポーネントのみを削除する
		//	
		//	使用例
		//		mytransform.gameObject.RemoveComponents<BoxCollider>();
		//
		public static void RemoveComponents<T>(this GameObject go) where T : Component {
			T[] com = go.GetComponents<T>();
			if(com == null)	return;
			
			// Unity defers Destroy, so the components are still present until the end of the
			// frame.
			for(int i=0; i<com.Length; i++)	Object.Destroy(com[i]);
		}
		
		
		//****************************************************************//
		//	GameObject直下の子Transformを配列で取得
		//	
		//	使用例
		//		mytransform.GetChildren();
		//
		public static Transform[] GetChildren(this Transform tf) {
			List<Transform> rt = new List<Transform>();
			
			//Transformのみを取得したい時に使える、GameObjectを取得したい時はgo.GetComponentsInChild<T>を使う
			Stack<Transform> stack = new Stack<Transform>();
			stack.Push(tf);
			while(stack.Count > 0) {
				Transform t = stack.Pop();
				for(int i=0; i<t.childCount; i++) {
					Transform child = t.GetChild(i);
					rt.Add(child);
					stack.Push(child);
				}
			}
			
			// Returns every descendant, not only direct children, in stack order, or null when
			// there are none.
			return rt.Count > 0? rt.ToArray() : null;
		}
		
		public static T[] GetComponentsInChildren<T>(this GameObject go) where T : Component {
			Transform[] childs = GetChildren(go.transform);
			if(childs == null)	return null;
			
			List<T> rt = new List<T>();
			for(int i=0; i<childs.Length; i++) {
				T t = childs[i].GetComponent<T>();
				// Only the first T on each descendant is taken, and the object itself is not
				// searched. The cast to Object makes Unity's null check apply.
				if((Object)t == null)	continue;
				
				rt.Add(t);
			}
			
			return rt.Count > 0? rt.ToArray() : null;
		}
		
	}

}
