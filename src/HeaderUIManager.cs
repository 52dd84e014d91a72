using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home header: coins on child "CoinText" (HeaderCoinIndicator) and stamina on "StaminaText".
/// </summary>
public class HeaderUIManager : MonoBehaviour
{
	public HeaderCoinIndicator headerCoinIndicator;
	private Text staminaText;

	private static HeaderUIManager _instance;
	public static HeaderUIManager instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		headerCoinIndicator = transform.FindChild("CoinText").GetComponent<HeaderCoinIndicator>();
		staminaText = transform.FindChild("StaminaText").GetComponent<Text>();
	}

	void Start()
	{
		headerCoinIndicator.Set(Game.instance.getUserCoin());
		RefreshStamina();
	}

	public void RefreshAll()
	{
		// Counts toward the stored total; a change already added by AddTargetNumber adds nothing.
		headerCoinIndicator.AddTargetNumber(Game.instance.getUserCoin() - headerCoinIndicator.Target);
		RefreshStamina();
	}

	public void RefreshStamina()
	{
		staminaText.text = Game.instance.playerData.stamina.ToString();
	}
}
