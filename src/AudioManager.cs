using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Game audio, made on first use and kept across scenes: a BGM channel with fades, a special
/// channel for the fever BGM over the paused normal BGM, a shared "common" SFX channel that can be
/// stopped, and one-shot SFX sources. Clips load by name from Resources/Sound. A muted BGM or SFX
/// plays nothing; the mute state starts from the saved settings.
/// </summary>
public class AudioManager : MonoBehaviour
{
	const string SOUND_DIR = "Sound/";
	const int MUTE_FLAG_BGM = 1;
	const int MUTE_FLAG_SFX = 2;

	static AudioManager instance;
	public static AudioManager Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("AudioManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<AudioManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Volume used when a caller passes -1.
	/// </summary>
	public float bgmDefaultVolume = 1f;
	public float sfxDefaultVolume = 1f;

	AudioSource bgm;
	AudioSource special;
	AudioSource common;
	List<AudioSource> sfx = new List<AudioSource>();
	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	bool bgmMuted;
	bool sfxMuted;
	bool bgmPaused;
	/// <summary>
	/// Volume the BGM plays at; a fade-out for fever leaves it, so ResumeBgm can restore it.
	/// </summary>
	float bgmVolume = 1f;

	bool fading;
	float fadeWait;
	float fadeTime;
	float fadeElapsed;
	float fadeFrom;
	float fadeTo;
	bool pauseAfterFade;

	void Awake()
	{
		instance = this;
		bgm = gameObject.AddComponent<AudioSource>();
		special = gameObject.AddComponent<AudioSource>();
		common = gameObject.AddComponent<AudioSource>();

		SquaishPersistence saved = SquaishPersistence.Instance;
		bgmMuted = !Game.instance.playerData.settingBgmOn || (saved && (saved.AudioMute & MUTE_FLAG_BGM) != 0);
		sfxMuted = !Game.instance.playerData.settingSfxOn || (saved && (saved.AudioMute & MUTE_FLAG_SFX) != 0);
	}

	/// <summary>
	/// BGM fades run on real time, so they go on while the game time is stopped.
	/// </summary>
	void Update()
	{
		if (!fading)
		{
			return;
		}
		float delta = Time.unscaledDeltaTime;
		if (fadeWait > 0f)
		{
			fadeWait -= delta;
			return;
		}
		fadeElapsed += delta;
		float t = fadeTime > 0f ? Mathf.Clamp01(fadeElapsed / fadeTime) : 1f;
		bgm.volume = Mathf.Lerp(fadeFrom, fadeTo, t);
		if (t < 1f)
		{
			return;
		}
		fading = false;
		if (bgmMuted)
		{
			bgm.Stop();
		}
		else if (pauseAfterFade && !bgmPaused)
		{
			PauseBgm();
		}
	}

	AudioClip GetClip(string name)
	{
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip))
		{
			clip = Resources.Load<AudioClip>(SOUND_DIR + name);
			clips[name] = clip;
		}
		return clip;
	}

	void StartFade(float delay, float duration, float from, float to, bool pause)
	{
		fadeWait = delay;
		fadeTime = duration;
		fadeElapsed = 0f;
		fadeFrom = from;
		fadeTo = to;
		pauseAfterFade = pause;
		fading = true;
	}

	public void PlaySfx(string name, float volume = 1f, float pitch = 1f, float delay = 0f, bool loop = false, int priority = 255)
	{
		if (sfxMuted)
		{
			return;
		}
		AudioSource source = null;
		foreach (AudioSource s in sfx)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			sfx.Add(source);
		}
		source.clip = GetClip(name);
		source.volume = volume < 0f ? sfxDefaultVolume : volume;
		source.pitch = pitch;
		source.loop = loop;
		source.priority = priority;
		source.PlayDelayed(delay);
	}

	public void PlayCommonSfx(string name, float volume, float pitch, float delay = 0f)
	{
		if (sfxMuted)
		{
			return;
		}
		common.clip = GetClip(name);
		common.volume = volume < 0f ? sfxDefaultVolume : volume;
		common.pitch = pitch;
		common.PlayDelayed(delay);
	}

	public void stopCommonSfx()
	{
		common.Stop();
	}

	public void PreloadBgm(string name)
	{
		GetClip(name);
	}

	/// <summary>
	/// restart = false keeps the clip going when it is already playing and only sets its volume.
	/// </summary>
	public void PlayBgm(string name, bool loop, float volume, float delay, bool restart)
	{
		fading = false;
		bgmPaused = false;
		bgmVolume = volume < 0f ? bgmDefaultVolume : volume;
		bgm.volume = bgmVolume;
		PlayMusic(bgm, GetClip(name), loop, delay, restart);
	}

	void PlayMusic(AudioSource source, AudioClip clip, bool loop, float delay, bool restart)
	{
		if (!restart && source.clip == clip && source.isPlaying)
		{
			return;
		}
		source.clip = clip;
		source.loop = loop;
		source.Stop();
		if (!bgmMuted)
		{
			source.PlayDelayed(delay);
		}
	}

	/// <summary>
	/// Starts the BGM silent and fades it up to volume over fadeMs, after delay seconds.
	/// </summary>
	public void FadeInBgm(string name, int fadeMs, bool loop, float volume, float delay)
	{
		PlayBgm(name, loop, volume, delay, true);
		bgm.volume = 0f;
		StartFade(delay, fadeMs / 1000f, 0f, bgmVolume, false);
	}

	/// <summary>
	/// Fades the BGM to target (below 0 means silence) over fadeMs, after delayMs (both in milliseconds).
	/// </summary>
	public void ChangeBgmVolume(int fadeMs, float target, int delayMs)
	{
		if (target >= 0f)
		{
			bgmVolume = target;
		}
		StartFade(delayMs / 1000f, fadeMs / 1000f, bgm.volume, Mathf.Max(target, 0f), false);
	}

	/// <summary>
	/// pause = true pauses the BGM at the end of the fade, so ResumeBgm can bring it back.
	/// </summary>
	public void FadeOutBgm(int durationMs, bool pause)
	{
		StartFade(0f, durationMs / 1000f, bgm.volume, 0f, pause);
	}

	public void StopBgm()
	{
		fading = false;
		bgmPaused = false;
		bgm.Stop();
	}

	public void PauseBgm()
	{
		bgmPaused = true;
		bgm.Pause();
	}

	/// <summary>
	/// Brings back a paused BGM at its volume; fromStart plays it again from the beginning.
	/// </summary>
	public void ResumeBgm(bool fromStart)
	{
		fading = false;
		bgm.volume = bgmVolume;
		if (!bgmPaused || bgmMuted)
		{
			return;
		}
		bgmPaused = false;
		if (fromStart)
		{
			bgm.Stop();
		}
		bgm.Play();
	}

	public void PlaySpecialBgm(string name, bool loop, float volume, float delay, bool restart)
	{
		special.volume = volume < 0f ? bgmDefaultVolume : volume;
		PlayMusic(special, GetClip(name), loop, delay, restart);
	}

	public void StopSpecialBgm()
	{
		special.Stop();
	}

	public bool IsBGMChannelPlaying
	{
		get { return bgm.isPlaying; }
	}

	/// <summary>
	/// The same flag as MuteBgm, without saving it.
	/// </summary>
	public bool BGMMuted
	{
		get { return bgmMuted; }
		set { bgmMuted = value; }
	}

	/// <summary>
	/// A muted BGM stops at once, or at the end of a running fade; the flag is saved.
	/// </summary>
	public void MuteBgm(bool mute)
	{
		bgmMuted = mute;
		if (SquaishPersistence.Instance)
		{
			SquaishPersistence.Instance.MuteBGM(mute);
		}
		if (mute)
		{
			special.Stop();
			if (!fading)
			{
				bgm.Stop();
			}
		}
	}

	public void MuteSfx(bool mute)
	{
		sfxMuted = mute;
		if (SquaishPersistence.Instance)
		{
			SquaishPersistence.Instance.MuteSFX(mute);
		}
		if (mute)
		{
			common.Stop();
			foreach (AudioSource s in sfx)
			{
				s.Stop();
			}
		}
	}

	/// <summary>
	/// One line per channel: clip, volume, loop and state, then the mute flags.
	/// </summary>
	public string ChannelSummary()
	{
		StringBuilder sb = new StringBuilder();
		Line(sb, "bgm", bgm, bgmPaused);
		Line(sb, "special", special, false);
		Line(sb, "common", common, false);
		foreach (AudioSource s in sfx)
		{
			if (s.isPlaying)
			{
				Line(sb, "sfx", s, false);
			}
		}
		sb.Append("muted bgm=").Append(bgmMuted).Append(" sfx=").Append(sfxMuted);
		return sb.ToString();
	}

	static void Line(StringBuilder sb, string channel, AudioSource s, bool paused)
	{
		sb.Append(channel).Append(": ");
		if (s.clip == null)
		{
			sb.Append("-");
		}
		else
		{
			sb.Append(s.clip.name).Append(" vol ").Append(s.volume.ToString("0.00"));
			sb.Append(s.loop ? " loop" : "").Append(s.isPlaying ? " playing" : paused ? " paused" : " stopped");
		}
		sb.Append('\n');
	}
}
