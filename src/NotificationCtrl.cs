using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Queue of mission notices, kept across scenes; the panel ("Desc" text, OK button calling
/// OnClickOK) shows them one at a time and hides itself when none is left.
/// </summary>
public class NotificationCtrl : MonoBehaviour
{
	private static List<KeyValuePair<MissionDTO, int>> notices = new List<KeyValuePair<MissionDTO, int>>();

	private static NotificationCtrl _instance;
	public static NotificationCtrl Instance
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
		ShowFirst();
	}

	public bool hasNotification()
	{
		return notices.Count > 0;
	}

	public void AddMissionNotification(MissionDTO mission, int conditionIndex)
	{
		notices.Add(new KeyValuePair<MissionDTO, int>(mission, conditionIndex));
	}

	public void OnClickOK()
	{
		notices.RemoveAt(0);
		ShowFirst();
	}

	private void ShowFirst()
	{
		gameObject.SetActive(notices.Count > 0);
		if (notices.Count > 0)
		{
			MissionDTO mission = notices[0].Key;
			string text = LocalizationManager.GetReplacableString("mission_" + mission.Id, mission.condition[notices[0].Value].Threshold.ToString());
			transform.FindChild("Desc").GetComponent<Text>().text = LocalizationManager.GetReplacableString("mission_notice", text);
		}
	}
}
