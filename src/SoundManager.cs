/*
 * Plays background music and sound effects loaded at start from the Resources folders named by
 * bgmDir and seDir, keyed by clip name. Each BGM clip gets its own looping AudioSource on this
 * object, and currentBGM points at the one playing; all sound effects share one source through
 * PlayOneShot. Fades use iTween volume tweens, and a fade-out ends in StopBGM, which runs the
 * stored fadeOutAction once.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	public const float BGM_DEFAULT_VOLUME = 0.8f;
	public const float SE_DEFAULT_VOLUME = 1.0f;

	public string bgmDir = "Sounds/BGM";
	public string seDir = "Sounds/SE";
	public float bgmVolume = BGM_DEFAULT_VOLUME;
	public float seVolume = SE_DEFAULT_VOLUME;

	// 読み込んだ楽曲。keyにファイル名
	private Dictionary<string, AudioSource> bgmDict = new Dictionary<string, AudioSource>();
	// 読み込んだSE。keyにファイル名
	private Dictionary<string, AudioClip> seDict = new Dictionary<string, AudioClip>();

	// 現状BGMを把握するための受け皿
	private AudioSource currentBGM;
	// フェードアウト終了後の処理
	private Action fadeOutAction;
	// SEを一括で担当する
	private AudioSource seAudioSource;

	//--- プロパティ ---

	public bool IsPlay
	{
		get
		{
			return (currentBGM != null);
		}
	}

	protected override void AwakeAtOnce()
	{
		foreach (AudioClip clip in Resources.LoadAll(bgmDir))
		{
			// A later clip with the same name replaces the earlier dictionary entry.
			this.bgmDict[clip.name] = this.CreateAudioSource(clip);
		}

		foreach (AudioClip clip in Resources.LoadAll(seDir))
		{
			this.seDict[clip.name] = clip;
		}

		// The SE source has no clip; PlayOneShot plays the given clip whatever the source's own
		// clip and loop settings.
		this.seAudioSource = this.CreateAudioSource(null);
		this.seAudioSource.volume = this.seVolume;
	}

	/// <summary>
	/// SEを再生する
	/// </summary>
	public void PlaySE(string name, float delay = 0.0f)
	{
		// Empty names are ignored, but an unknown name throws ArgumentException.
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		if (!this.seDict.ContainsKey(name))
		{
			throw new ArgumentException("SE file [" + name + "] is not found.", "name");
		}
		seAudioSource.volume = seVolume;
		this.seAudioSource.PlayOneShot(seDict[name]);
	}


	// BGMの再生します。
	public void PlayBGM(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		if (!this.bgmDict.ContainsKey(name))
		{
			throw new ArgumentException("BGM file [" + name + "] is not found.", "name");
		}

		// The source held before is not stopped here; LogoController, for one, calls StopBGM
		// before starting music.
		this.currentBGM = this.bgmDict[name];
		this.currentBGM.volume = bgmVolume;
		this.currentBGM.Play();
	}

	public void FadeInBGM(string name, float time = 3.0f)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		if (!this.bgmDict.ContainsKey(name))
		{
			throw new ArgumentException("BGM file [" + name + "] is not found.", "name");
		}

		this.currentBGM = this.bgmDict[name];
		this.currentBGM.volume = 0;
		this.currentBGM.Play();
		iTween.AudioTo(this.gameObject, iTween.Hash("audiosource", this.currentBGM, "volume", this.bgmVolume, "time", time));
	}

	public void FadeOutBGM(float time = 3.0f, Action fadeOutAction = null)
	{
		if (currentBGM != null)
		{
			this.fadeOutAction = fadeOutAction;
			// iTween calls StopBGM by name on this object when the tween ends; a second fade-out
			// before then replaces the stored action.
			iTween.AudioTo(this.gameObject, iTween.Hash("audiosource", this.currentBGM, "volume", 0.0f, "time", time, "oncomplete", "StopBGM"));
		}
	}

	public void FadeOutFadeInBGM(string fadeInBGM, float time = 3.0f)
	{
		if (currentBGM == null)
		{
			FadeInBGM(fadeInBGM, time);
			return;
		}
		// The new track starts only after the old one has stopped, so a time of 3 gives about 6
		// seconds in all.
		FadeOutBGM(time, () =>
			{
				FadeInBGM(fadeInBGM, time);
			});
	}

	public void StopBGM()
	{
		if (currentBGM != null)
		{
			this.currentBGM.Stop();
			this.currentBGM = null;
			if (fadeOutAction != null)
			{
				fadeOutAction();
				this.fadeOutAction = null;
			}
		}
	}

	public void ChangeBGMVolume(float volume, float time = 3.0f)
	{
		if (currentBGM != null)
		{
			iTween.AudioTo(this.gameObject, iTween.Hash("audiosource", this.currentBGM, "volume", volume, "time", time));
		}
		// The new volume is kept even with no BGM playing and is used by the next PlayBGM or
		// FadeInBGM.
		bgmVolume = volume;
	}

	private AudioSource CreateAudioSource(AudioClip clip)
	{
		AudioSource audioSource = this.gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		audioSource.loop = true;
		audioSource.volume = this.bgmVolume;
		audioSource.clip = clip;

		return audioSource;
	}
}
