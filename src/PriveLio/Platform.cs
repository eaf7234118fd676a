using UnityEngine;

namespace PriveLio
{
	public static class Platform
	{
		const string GDPRKey = "PriveLio.Platform.GDPRAgreed";

		public static void Init() { Debug.Log("Platform: " + Application.platform + " " + Application.version); }

		/// <summary>The player has answered the consent dialog.</summary>
		public static bool IsGDPRAgreed
		{
			get { return PlayerPrefs.GetInt(GDPRKey, 0) == 1; }
			set { PlayerPrefs.SetInt(GDPRKey, value ? 1 : 0); PlayerPrefs.Save(); }
		}

		/// <summary>Marks that the app leaves for an outside activity and will come back.</summary>
		public static void SetRecoverPoint(string tag) { Debug.Log("Platform: recover point " + tag); }
	}
}
