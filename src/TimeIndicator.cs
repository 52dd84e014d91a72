using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Round timer: counts the wave's time down while the round is PLAYING and turns the round to
/// TIME_OUT when it runs out; also sums the time played.
/// </summary>
public class TimeIndicator : MonoBehaviour
{
	private float timeLeft;
	private float timeSpend;
	private bool counting;
	private Text timeText;

	private static TimeIndicator _instance;
	public static TimeIndicator Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
		timeText = GetComponentInChildren<Text>();
		ShowTime();
	}

	void Update()
	{
		if (!counting || MainGameCtrl.instance.state != MainGameCtrl.GAME_STATE.PLAYING)
		{
			return;
		}
		timeSpend += Time.deltaTime;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			timeLeft = 0f;
			counting = false;
			MainGameCtrl.instance.state = MainGameCtrl.GAME_STATE.TIME_OUT;
		}
		ShowTime();
	}

	/// <summary>
	/// Starts the countdown of a wave of limit seconds.
	/// </summary>
	public void StartCountDown(float limit)
	{
		timeLeft = limit;
		counting = true;
		ShowTime();
	}

	public void PauseCountDown()
	{
		counting = false;
	}

	/// <summary>
	/// Minutes played this round, a started minute counting as one.
	/// </summary>
	public int getTimeSpend()
	{
		return Mathf.CeilToInt(timeSpend / 60f);
	}

	void ShowTime()
	{
		int sec = Mathf.CeilToInt(timeLeft);
		timeText.text = string.Format("{0}:{1:00}", sec / 60, sec % 60);
	}
}
