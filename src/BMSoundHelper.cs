using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound bookkeeping: the music and effect switches (kept in PlayerPrefs), the music playing, and
/// how many copies of a clip may start in one frame. Nothing is heard on the stand-in engine.
/// </summary>
public static class BMSoundHelper
{
	const string BGMKey = "BMSoundHelper.EnableBGM";
	const string SFXKey = "BMSoundHelper.EnableSFX";

	static readonly Dictionary<string, int> maxChannels = new Dictionary<string, int>();
	static readonly Dictionary<string, int> startedThisFrame = new Dictionary<string, int>();
	static int frame = -1;
	static string bgm;

	/// <summary>Switching the music off stops it; switching it on starts nothing by itself.</summary>
	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt(BGMKey, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(BGMKey, value ? 1 : 0);
			PlayerPrefs.Save();
			if (!value) StopBGM();
		}
	}

	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt(SFXKey, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(SFXKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static void SetMaxChannelForClip(string clip, int maxChannel) { maxChannels[clip] = maxChannel; }

	/// <summary>Plays an effect; false when effects are off or the clip's channels are taken.</summary>
	public static bool Play(string clip, bool loop = false, float volume = 1f)
	{
		if (!EnableSFX) return false;
		if (frame != Time.frameCount) { frame = Time.frameCount; startedThisFrame.Clear(); }
		int started, max;
		startedThisFrame.TryGetValue(clip, out started);
		if (maxChannels.TryGetValue(clip, out max) && started >= max) return false;
		startedThisFrame[clip] = started + 1;
		return true;
	}

	public static void PlayBGM(string clip, float delay, bool loop, bool restart = false)
	{
		if (!EnableBGM) return;
		if (bgm == clip && !restart) return;
		bgm = clip;
	}

	public static void StopBGM() { bgm = null; }

	public static bool IsPlaying(string clip) { return bgm == clip; }
}
