/*
 * Keeps game settings through the inherited GetInt and SetInt. Cleared stages, difficulty and the
 * audio mute mask are cached in fields that Load fills during Awake. Their setters write to
 * storage before updating the cache. The selected cat id has no cache and is read from storage on
 * each call.
 */
using UnityEngine;

public class SquaishPersistence : Persistence
{
    const string KEY_CLEARED_TUTORIAL = "clearedTutorial";
    const string KEY_CLEARED_STAGES = "clearedStages";
    const string KEY_LAST_PLAYED_STAGE = "lastPlayedStage";
    const string KEY_DIFFICULTY = "difficulty";
    const string KEY_AUDIO_MUTE = "audioMute";
    const string KEY_SELECTED_CAT = "selectedCat";

    public const int TOTAL_STAGES = 1;

    /// <summary>
    /// Bits of the AudioMute mask, so BGM and SFX can be muted separately; a value of 3 mutes both.
    /// </summary>
    const int MUTE_FLAG_BGM = 1;
    const int MUTE_FLAG_SFX = 2;

    int clearedStages;
    public int ClearedStages {
        get { return clearedStages; }
        set {
            SetInt(KEY_CLEARED_STAGES, value);
            clearedStages = value;
        }
    }

    int difficulty;
    int audioMute;
    public int AudioMute {
        get { return audioMute; }
        set {
            SetInt(KEY_AUDIO_MUTE, value);
            audioMute = value;
        }
    }

	static SquaishPersistence instance;
	public static SquaishPersistence Instance {
		get { return instance; }
	}

	public override void Awake ()
	{
		base.Awake ();

		// The first instance to wake becomes Instance and later ones leave it alone, but every
		// instance still loads its own cache.
		if (!instance) {
			instance = this;
		}
        Load();
	}

    public override void Load()
    {
        clearedStages = GetInt(KEY_CLEARED_STAGES);
        difficulty = GetInt(KEY_DIFFICULTY);
        audioMute = GetInt(KEY_AUDIO_MUTE);
    }

    public void SetDifficulty(int targetDifficulty)
    {
        // The value is written only when it changes.
        if (targetDifficulty != difficulty)
        {
            difficulty = targetDifficulty;
            SetInt(KEY_DIFFICULTY, difficulty);
        }
    }

    public void MuteBGM(bool muted)
    {
        SetMuteFlag(muted, MUTE_FLAG_BGM);
    }

    public void MuteSFX(bool muted)
    {
        SetMuteFlag(muted, MUTE_FLAG_SFX);
    }

    /// <summary>
    /// Sets or clears a single bit and leaves the others: with audioMute at 3, unmuting BGM gives 3
    /// &amp; ~1 = 2, so SFX stays muted.
    /// </summary>
    public void SetMuteFlag(bool muted, int flag)
    {
        if (muted)
        {
            this.AudioMute = this.audioMute | flag;
        }
        else
        {
            this.AudioMute = this.audioMute & ~flag;
        }
    }

    public void SetSelectCatId(int id)
    {
        SetInt(KEY_SELECTED_CAT, id);
    }

    public int GetSelectCatId()
    {
        return GetInt(KEY_SELECTED_CAT);
    }
}
