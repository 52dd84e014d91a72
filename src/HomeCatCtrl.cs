using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cat on the home screen: an Image showing the selected cat, with its name in child "Name".
/// </summary>
public class HomeCatCtrl : MonoBehaviour
{
	private static HomeCatCtrl _instance;
	public static HomeCatCtrl Instance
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
		Refresh();
	}

	public void Refresh()
	{
		string cat = EndlessResultUI.cats[Game.instance.playerData.catId];
		GetComponent<Image>().sprite = AtlasManager.dictSprites[cat];
		transform.FindChild("Name").GetComponent<Text>().text = LocalizationManager.dictionary["avatar_name_" + cat];
	}
}
