/*
 * Reflection helpers that read or write a public field or property by name, plus a helper that
 * returns the next moment a given clock time occurs.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace DorvoTec
{
	public static class DKTool {
		
		//　プロパティ・フィールドで使う場合のみ有効な処理
		//　Awake、Startで使ってOnEnable、OnDisableでは使わないようにするとよさそうですね
		public static bool GetMemberValue<T>(object target, string propName, out T val) {
			FieldInfo field = target.GetType ().GetField (propName);
			// The member's type must equal T exactly. Fields are tried before properties, and a
			// miss on both gives default and false.
			if (field != null && field.FieldType == typeof (T)) {
				val = (T)(field.GetValue (target));
				return true;
			}
			PropertyInfo prop = target.GetType ().GetProperty (propName);
			if (prop != null && prop.PropertyType == typeof (T)) {
				val = (T)(prop.GetValue (target, null));
				return true;
			}
			val = default (T);
			return false;
		}

		public static bool SetMemberValue<T>(object target, string propName, T val) {
			FieldInfo field = target.GetType ().GetField (propName);
			if (field != null && field.FieldType == typeof (T)) {
				field.SetValue (target, val);
				return true;
			}
			PropertyInfo prop = target.GetType ().GetProperty (propName);
			if (prop != null && prop.PropertyType == typeof (T)) {
				prop.SetValue (target, val, null);
				return true;
			}
			return false;
		}
		
		
		//****************************************************************//
		
		//次の特定の時間を取得する
		public static System.DateTime GetNextTime(int hour, int min = 0, int sec = 0) {
			System.DateTime now = System.DateTime.Now;
			System.DateTime tmp = System.DateTime.Now.AddDays(1);
			
			
			System.DateTime today 		= new System.DateTime(now.Year, now.Month, now.Day, hour, min, sec);
			System.DateTime tomorrow 	= new System.DateTime(tmp.Year, tmp.Month, tmp.Day, hour, min, sec);
			
			System.TimeSpan span_today 	= today - now;
			
			// A time already reached today, or reached exactly now, moves to tomorrow: at 10:00,
			// hour 9 gives tomorrow 9:00 and hour 11 gives today 11:00.
			return span_today.Ticks > 0? today : tomorrow;
		}
	}

}
