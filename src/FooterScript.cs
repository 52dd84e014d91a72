using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Footer tab bar of the home screen: starts the home music, one page per tag, opened on the tag
/// stored in stagePlayData.nextTag; the Play button opens the resume menu when a run is saved, else
/// the transport panel.
/// </summary>
public class FooterScript : MonoBehaviour
{
	public enum CurrentTag
	{
		HOME,
		BALL
	}

	public GameObject[] pages;
	public Text roadMapWave;
	public EndlessTransport transport;
	public EndlessResumeMenu resumeMenu;

	private static FooterScript _instance;
	public static FooterScript instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		AudioManager.Instance.PlayBgm("BGM_UI_1", true, -1f, 0f, false);
		CurrentTag tag = Game.instance.stagePlayData.nextTag;
		DisplayRoadMap();
		ChangeTag((int)tag);
		StartCoroutine(ShowRatePanelCoroutine());
	}

	IEnumerator ShowRatePanelCoroutine()
	{
		// Waits one frame so every panel has run its Start.
		yield return null;
		if (RateScript.instance.CanShowRatePanel())
		{
			RateScript.instance.ActivePanel();
			RateScript.instance.ShowPanel();
		}
	}

	public void ChangeTag(int tag)
	{
		Game.instance.stagePlayData.nextTag = (CurrentTag)tag;
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i].SetActive(i == tag);
		}
	}

	public void DisplayRoadMap()
	{
		roadMapWave.text = Game.instance.playerData.stageCleared[Game.instance.playerData.catId].ToString();
		ChangeTag((int)CurrentTag.HOME);
	}

	public void OnClickPlay()
	{
		if (!Game.instance.IsHomeInteractive())
		{
			return;
		}
		Game.instance.LoadPlayerSaveData();
		Game.instance.LoadStageSaveData();
		if (Game.instance.stageSaveData != null)
		{
			resumeMenu.ActivePanel();
			resumeMenu.UpdateUI();
			resumeMenu.transform.parent.GetComponent<Animator>().SetTrigger("Trigger_showResume");
		}
		else
		{
			transport.ActivePanel();
			transport.ResetJumpStep();
			transport.transform.parent.GetComponent<Animator>().SetTrigger("Trigger_show_transport");
		}
	}
}
