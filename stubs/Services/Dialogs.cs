// Stand-ins for analytics (DWATTHelper, logs only), share and feedback (BMCommon.Share), and the
// consent and terms dialogs (BMGDPR, BMTerms), which answer "agreed" at once, once.
using System;
using System.Linq;
using UnityEngine;

public static class DWATTHelper
{
	public static void logEvent(string name, params object[] values)
	{
		Debug.Log("Analytics " + name + " " + string.Join(",", (values ?? new object[0]).Select(v => v is Array ? string.Join("|", ((Array)v).Cast<object>()) : Convert.ToString(v))));
	}
}

public static class BMGDPR
{
	static readonly string[] EU = {
		"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV",
		"LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB"
	};

	/// <summary>The device's region is in the EU or the EEA.</summary>
	public static bool IsEU() { return EU.Contains(UnityEngine.StandIn.Engine.Region.ToUpperInvariant()); }

	public static void ShowGDPR(object option, Action<bool> onDone)
	{
		Debug.Log("Consent dialog: agreed");
		PriveLio.Platform.IsGDPRAgreed = true;
		if (onDone != null) onDone(true);
	}
}

public static class BMTerms
{
	const string Key = "BMTerms.Agreed";

	public static bool IsTermsAgree() { return PlayerPrefs.GetInt(Key, 0) == 1; }

	public static void ShowTerms()
	{
		Debug.Log("Terms dialog: agreed");
		PlayerPrefs.SetInt(Key, 1);
		PlayerPrefs.Save();
	}
}

namespace BMCommon
{
	public static class Share
	{
		public static void SendFeedback() { Debug.Log("Share: feedback form"); }

		public static void ShowPrivacyPolicyNotice() { Debug.Log("Share: privacy policy"); }
	}
}
