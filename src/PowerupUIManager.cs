/*
 * Drives the power-up panel through shared state on Game.instance.powerupCtrl. Show stores the
 * target ball id and zeroes the queued soul count. The plus handler asks the controller to add
 * tokens, and OK asks it to commit. After each action RefreshUI asks the controller for a preview
 * array and writes its before and after pairs into the child texts. A successful commit also
 * refreshes the header counters and rebuilds the ball selector panels. Awake caches the children
 * by name and Start hides the panel, so it stays closed until Show is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Power-up panel over Game.powerupCtrl: "+"/"-" queue soul tokens for the target ball, the texts
/// preview level, attack, coins and tokens before and after, and OK commits.
/// </summary>
public class PowerupUIManager : MonoBehaviour
{
	private Text numText;
	private Text levelText;
	private Text attackText;
	private Text coinText;
	private Text tokenText;
	private Text messageText;
	private Button okButton;
	public BallSelectorPanelCtrl ballSelector;

	private static PowerupUIManager _instance;
	public static PowerupUIManager instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		numText = transform.FindChild("Num").GetComponent<Text>();
		levelText = transform.FindChild("Level").GetComponent<Text>();
		attackText = transform.FindChild("Attack").GetComponent<Text>();
		coinText = transform.FindChild("Coin").GetComponent<Text>();
		tokenText = transform.FindChild("Token").GetComponent<Text>();
		messageText = transform.FindChild("Message").GetComponent<Text>();
		okButton = transform.FindChild("Ok").GetComponent<Button>();
	}

	void Start()
	{
		gameObject.SetActive(false);
	}

	public void Show(int ballId)
	{
		Game.instance.powerupCtrl.powerupTargetBallId = ballId;
		Game.instance.powerupCtrl.powerupSoulNum = 0;
		messageText.text = string.Empty;
		gameObject.SetActive(true);
		RefreshUI();
	}

	/// <summary>
	/// Drops any queued tokens so nothing carries over into the next Show.
	/// </summary>
	public void Hide()
	{
		Game.instance.powerupCtrl.powerupSoulNum = 0;
		gameObject.SetActive(false);
	}

	public void OnPlusButtonPressed(int step)
	{
		int result = Game.instance.powerupCtrl.IncreasePowerupSoul(step);
		// A nonzero result picks the error text key; for example, 2 reads "powerup_error_2".
		messageText.text = result == 0 ? string.Empty : LocalizationManager.dictionary["powerup_error_" + result];
		RefreshUI();
	}

	public void OnOkButtonPressed()
	{
		// The queue is cleared only after a successful commit, so a failed OK keeps the tokens
		// queued for another try.
		if (Game.instance.powerupCtrl.TryProcessPowerup(true) != null)
		{
			Game.instance.powerupCtrl.powerupSoulNum = 0;
			HeaderUIManager.instance.RefreshAll();
			ballSelector.InitBallPanels();
		}
		RefreshUI();
	}

	public void RefreshUI()
	{
		PowerupCtrl ctrl = Game.instance.powerupCtrl;
		// The array pairs read as before and after: 0-1 level, 4-5 coins, 6-7 tokens, 8-9 attack;
		// 2-3 are not shown.
		object[] ret = ctrl.TryProcessPowerup(false);
		okButton.interactable = ret != null;
		if (ret == null)
		{
			// Nothing queued (or not affordable): before and after are both the current values.
			int level = Game.instance.getBallLv(ctrl.powerupTargetBallId, Game.instance.playerData.ball[ctrl.powerupTargetBallId].exp);
			int attack = Game.instance.getBallAtkByLv(ctrl.powerupTargetBallId, level);
			ret = new object[] { level, level, 0, 0, Game.instance.getUserCoin(), Game.instance.getUserCoin(), Game.instance.playerData.item[5], Game.instance.playerData.item[5], attack, attack };
		}
		numText.text = ctrl.powerupSoulNum.ToString();
		levelText.text = ret[0] + " > " + ret[1];
		coinText.text = ret[4] + " > " + ret[5];
		tokenText.text = ret[6] + " > " + ret[7];
		attackText.text = ret[8] + " > " + ret[9];
	}
}
