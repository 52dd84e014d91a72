/*
 * Keeps a static reference to the most recently awoken dialog so any code can call
 * ShowSimpleDialog; Awake caches both texts and hides the panel, and OnClickOK hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One-button dialog: child "Panel" with "Panel/Title", "Panel/Message" and an OK button calling
/// OnClickOK.
/// </summary>
public class DialogIndicator : MonoBehaviour
{
	private GameObject panel;
	private Text titleText;
	private Text messageText;

	private static DialogIndicator _instance;
	public static DialogIndicator instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Must run before anyone uses instance, because the panel and texts are looked up here.
	/// </summary>
	void Awake()
	{
		_instance = this;
		panel = transform.FindChild("Panel").gameObject;
		titleText = transform.FindChild("Panel/Title").GetComponent<Text>();
		messageText = transform.FindChild("Panel/Message").GetComponent<Text>();
		panel.SetActive(false);
	}

	public void ShowSimpleDialog(string title, string message)
	{
		titleText.text = title;
		messageText.text = message;
		panel.SetActive(true);
	}

	public void OnClickOK()
	{
		panel.SetActive(false);
	}
}
