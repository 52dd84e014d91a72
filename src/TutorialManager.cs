using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Tutorial hints: one at a time in "Panel" (text "tutorial_&lt;id&gt;"), with a pointer at a screen
/// point or none; hints asked for while one is open wait their turn. An open hint locks taps and
/// may pause the game. Closing it (OnClickClose) sets playerData.tutorialDone[id] and saves.
/// The wave hints (waveTutorialIds on waveTutorialWaves) open here when their wave starts; the
/// others are opened by their callers.
/// </summary>
public class TutorialManager : MonoBehaviour
{
	private static TutorialManager _instance;
	public static TutorialManager Instance
	{
		get { return _instance; }
	}

	public int[] waveTutorialWaves = { 1, 2, 7, 11 };
	public int[] waveTutorialIds = { 0, 20, 2, 6 };

	private int current = -1;
	private int currentWave;
	private bool paused;
	private float timeScaleBeforePause = 1f;
	private Queue<System.Action> pending = new Queue<System.Action>();
	private GameObject panel;
	private Text hintText;
	private Transform pointer;
	private Transform pointer2;

	void Awake()
	{
		_instance = this;
		panel = transform.FindChild("Panel").gameObject;
		hintText = transform.FindChild("Panel/Text").GetComponent<Text>();
		pointer = transform.FindChild("Panel/Pointer");
		pointer2 = transform.FindChild("Panel/Pointer2");
		panel.SetActive(false);
	}

	void Update()
	{
		if (current >= 0 || Game.instance.IsStaffActiveStage() || MainGameCtrl.instance.state == MainGameCtrl.GAME_STATE.IDLE)
		{
			return;
		}
		for (int i = 0; i < waveTutorialWaves.Length; i++)
		{
			if (waveTutorialWaves[i] == StageManager.Instance.waveCnt)
			{
				ShowTutorialWithoutTarget(waveTutorialIds[i]);
			}
		}
	}

	/// <summary>
	/// Hint pointing at a screen position; the game pauses while it is open.
	/// </summary>
	public void ShowTutorial(Vector2 screenPos, int tutorialId)
	{
		Open(tutorialId, screenPos, pointer, true);
	}

	/// <summary>
	/// Same as ShowTutorial with the second pointer style.
	/// </summary>
	public void ShowTutorialType2(Vector2 screenPos, int tutorialId)
	{
		Open(tutorialId, screenPos, pointer2, true);
	}

	public void ShowTutorialWithoutTarget(int tutorialId, bool pause = false)
	{
		Open(tutorialId, Vector2.zero, null, pause);
	}

	public bool NeedShowDisableVFX()
	{
		return current >= 0;
	}

	/// <summary>
	/// True while a hint opened in this wave is on screen, so taps stay locked.
	/// </summary>
	public bool ShouldShowEnemyInstruction(int waveCnt)
	{
		return current >= 0 && currentWave == waveCnt;
	}

	public void OnClickClose()
	{
		if (current < 0)
		{
			return;
		}
		Game.instance.playerData.tutorialDone[current] = true;
		Game.instance.saveLocalUserData();
		panel.SetActive(false);
		if (paused)
		{
			Time.timeScale = timeScaleBeforePause;
		}
		current = -1;
		paused = false;
		if (pending.Count > 0)
		{
			pending.Dequeue()();
		}
	}

	private void Open(int tutorialId, Vector2 screenPos, Transform target, bool pause)
	{
		if (Game.instance.playerData.tutorialDone[tutorialId])
		{
			return;
		}
		if (current >= 0)
		{
			pending.Enqueue(() => Open(tutorialId, screenPos, target, pause));
			return;
		}
		current = tutorialId;
		currentWave = StageManager.Instance.waveCnt;
		hintText.text = LocalizationManager.dictionary["tutorial_" + tutorialId];
		pointer.gameObject.SetActive(target == pointer);
		pointer2.gameObject.SetActive(target == pointer2);
		if (target != null)
		{
			target.localPosition = FieldUIManager.Instance.ScreenToCanvas(screenPos);
		}
		panel.SetActive(true);
		paused = pause;
		if (pause)
		{
			timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
		}
	}
}
