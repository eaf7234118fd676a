using UnityEngine;

namespace PriveLio.Diagnostics
{
	/// <summary>A failed assert logs an error and the code goes on.</summary>
	public static class Debugger
	{
		public static void Assert(bool condition) { Assert(condition, "Assertion failed."); }

		public static void Assert(bool condition, string message)
		{
			if (!condition) Debug.LogError(message);
		}

		public static void Log(string message) { Debug.Log(message); }
	}
}
