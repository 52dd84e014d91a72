using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD button that switches between the first and the second ball. A strike starts a countdown of
/// the current ball's ready time (Config.rdyOfBall); when it has run out the button switches.
/// </summary>
public class BallSwitchIndicator : MonoBehaviour
{
	static BallSwitchIndicator instance;
	public static BallSwitchIndicator Instance
	{
		get { return instance; }
	}

	Image gauge;
	Button button;
	bool counting;
	float countDown;
	float countDownTime;

	void Awake()
	{
		instance = this;
		gauge = transform.Find("Gauge").GetComponent<Image>();
		button = GetComponent<Button>();
		button.interactable = false;
	}

	/// <summary>
	/// Ignored while counting, while the switch is ready, and when no second ball is equipped.
	/// </summary>
	public void StartCountDown()
	{
		BallCtrl ball = PlayerCtrl.Instance.getCurrentBall();
		if (counting || button.interactable || Game.instance.playerData.secondBallId < 0)
		{
			return;
		}
		countDownTime = Config.rdyOfBall[ball.ballId, ball.level];
		countDown = countDownTime;
		gauge.fillAmount = 0f;
		counting = true;
	}

	void Update()
	{
		if (!counting)
		{
			return;
		}
		countDown -= Time.deltaTime;
		gauge.fillAmount = 1f - Mathf.Max(countDown, 0f) / countDownTime;
		if (countDown <= 0f)
		{
			counting = false;
			button.interactable = true;
		}
	}

	/// <summary>
	/// Button handler: swaps the first and second ball.
	/// </summary>
	public void OnClickSwitch()
	{
		button.interactable = false;
		gauge.fillAmount = 0f;
		PlayerCtrl.Instance.switchBall();
	}
}
