using UnityEngine;

namespace PriveLio
{
	/// <summary>Facts about this install.</summary>
	public class BMPlatform
	{
		const string RunKey = "PriveLio.BMPlatform.HasRun";

		/// <summary>True on the install's first run; the run is recorded when this is first read.</summary>
		public readonly bool isFirstRun;

		public BMPlatform()
		{
			isFirstRun = PlayerPrefs.GetInt(RunKey, 0) == 0;
			PlayerPrefs.SetInt(RunKey, 1);
			PlayerPrefs.Save();
		}
	}
}
