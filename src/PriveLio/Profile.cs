using UnityEngine;

namespace PriveLio
{
	public static class Profile
	{
		const string VersionKey = "PriveLio.Profile.Version";
		static bool? versionChanged;

		/// <summary>Cheats (locked levels open, every theme reachable) are off in a release build.</summary>
		public static bool IsEnableCheat { get { return false; } }

		/// <summary>The app's version differs from the one of the last run (not on a first run).</summary>
		public static bool IsVersionChanged
		{
			get
			{
				if (versionChanged == null)
				{
					var last = PlayerPrefs.GetString(VersionKey, "");
					versionChanged = last != "" && last != Application.version;
					PlayerPrefs.SetString(VersionKey, Application.version);
					PlayerPrefs.Save();
				}
				return versionChanged.Value;
			}
		}
	}
}
