using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Plays the music and the sound effects from one kept object, made on first use, with a looping
/// BGM source and an SE source. Clips load by their Resources path once and are kept. The enable
/// switches are kept here and applied as mute, so they can be set before the object exists.
/// </summary>
public static class AudioPlayer
{
	const string OBJECT_NAME = "AudioPlayer";
	const float BGM_VOLUME = 1f;
	const float SE_VOLUME = 1f;
	const float FADE_DURATION = 1f;

	static GameObject playerGo;
	static AudioSource bgmSource;
	static AudioSource seSource;

	static Dictionary<string, AudioClip> dicClips = new Dictionary<string, AudioClip>();

	static bool isBgmEnable = true;
	static bool isSeEnable = true;

	/// <summary>
	/// Makes the kept object, or makes it again when it was destroyed (a reset world).
	/// </summary>
	static void Prepare()
	{
		if (playerGo != null && bgmSource != null && seSource != null)
		{
			return;
		}

		playerGo = new GameObject(OBJECT_NAME);
		Object.DontDestroyOnLoad(playerGo);

		bgmSource = playerGo.AddComponent<AudioSource>();
		bgmSource.loop = true;
		bgmSource.volume = BGM_VOLUME;
		bgmSource.mute = !isBgmEnable;

		seSource = playerGo.AddComponent<AudioSource>();
		seSource.loop = false;
		seSource.volume = SE_VOLUME;
		seSource.mute = !isSeEnable;
	}

	/// <summary>
	/// Loads the clip on first use. A clip that is missing or was destroyed is looked up again.
	/// </summary>
	static AudioClip GetClip(string path)
	{
		AudioClip clip;
		if (dicClips.TryGetValue(path, out clip) && clip != null)
		{
			return clip;
		}

		clip = Resources.Load(path) as AudioClip;
		if (clip == null)
		{
			Debug.LogWarning("[AudioPlayer] " + path + " is not an AudioClip.");
			dicClips.Remove(path);
			return null;
		}

		dicClips[path] = clip;
		return clip;
	}

	/// <summary>
	/// Starts the BGM from the top and cancels any fade. The same clip already playing keeps on.
	/// </summary>
	public static void PlayBgm(string path)
	{
		Prepare();
		DOTween.Kill(bgmSource);
		bgmSource.volume = BGM_VOLUME;

		AudioClip clip = GetClip(path);
		if (clip == null)
		{
			return;
		}

		if (bgmSource.clip == clip && bgmSource.isPlaying)
		{
			return;
		}

		bgmSource.Stop();
		bgmSource.clip = clip;
		bgmSource.loop = true;
		bgmSource.Play();
	}

	public static void PlaySe(string path)
	{
		Prepare();
		AudioClip clip = GetClip(path);
		if (clip == null)
		{
			return;
		}
		seSource.PlayOneShot(clip);
	}

	public static void StopBgm()
	{
		Prepare();
		DOTween.Kill(bgmSource);
		bgmSource.Stop();
		bgmSource.volume = BGM_VOLUME;
	}

	/// <summary>
	/// Turns the BGM volume down to 0, then stops it and puts the volume back.
	/// </summary>
	public static void FadeOutBgm()
	{
		Prepare();
		DOTween.Kill(bgmSource);
		AudioSource source = bgmSource;
		source.DOFade(0f, FADE_DURATION).OnComplete(() =>
		{
			if (source != null)
			{
				source.Stop();
				source.volume = BGM_VOLUME;
			}
		});
	}

	/// <summary>
	/// Turns the BGM volume down to 0, then starts the next BGM at full volume. With nothing
	/// playing, the next BGM starts at once.
	/// </summary>
	public static void FadeOutBgmAndNextPlay(string path)
	{
		Prepare();
		DOTween.Kill(bgmSource);
		if (!bgmSource.isPlaying)
		{
			PlayBgm(path);
			return;
		}

		AudioSource source = bgmSource;
		source.DOFade(0f, FADE_DURATION).OnComplete(() =>
		{
			if (source != null)
			{
				source.Stop();
			}
			PlayBgm(path);
		});
	}

	/// <summary>
	/// Safe to call before any scene object exists; the kept object takes it when it is made.
	/// </summary>
	public static void SetBgmEnable(bool enable)
	{
		isBgmEnable = enable;
		if (bgmSource != null)
		{
			bgmSource.mute = !isBgmEnable;
		}
	}

	public static void SetSeEnable(bool enable)
	{
		isSeEnable = enable;
		if (seSource != null)
		{
			seSource.mute = !isSeEnable;
		}
	}
}
