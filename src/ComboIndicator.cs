using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Combo HUD: current hit chain in "Combo/Text" (shown while above 0), best chain of the round,
/// and a short "SpeedUp" notice when the combo reaches a new ball speed tier.
/// </summary>
public class ComboIndicator : MonoBehaviour
{
	private static ComboIndicator _instance;
	public static ComboIndicator Instance
	{
		get { return _instance; }
	}

	public float speedUpShowTime = 1f;

	private float speedUpTimeLeft = 0f;
	private int combo = 0;
	private int maxCombo = 0;
	private GameObject comboPanel;
	private Text comboText;
	private Text speedUpText;

	void Awake()
	{
		_instance = this;
		comboPanel = transform.FindChild("Combo").gameObject;
		comboText = transform.FindChild("Combo/Text").GetComponent<Text>();
		speedUpText = transform.FindChild("SpeedUp").GetComponent<Text>();
		comboPanel.SetActive(false);
		speedUpText.gameObject.SetActive(false);
	}

	void Update()
	{
		if (speedUpTimeLeft > 0f)
		{
			speedUpTimeLeft -= Time.deltaTime;
			if (speedUpTimeLeft <= 0f)
			{
				speedUpText.gameObject.SetActive(false);
			}
		}
	}

	public void AddUpCombo(int add, int second = 0)
	{
		combo += add;
		if (combo > maxCombo)
		{
			maxCombo = combo;
		}
		comboText.text = combo.ToString();
		comboPanel.SetActive(combo > 0);
	}

	public int getCombo()
	{
		return combo;
	}

	public int getMaxCombo()
	{
		return maxCombo;
	}

	public void ResetCombo()
	{
		combo = 0;
		comboText.text = "0";
	}

	public void ResetMaxCombo()
	{
		maxCombo = 0;
	}

	public void FadeOutComboUI()
	{
		comboPanel.SetActive(false);
	}

	/// <summary>
	/// speedLevel is the 0-based combo tier; the notice shows it 1-based.
	/// </summary>
	public void ShowSpeedUp(int speedLevel)
	{
		speedUpText.text = "SPEED UP Lv" + (speedLevel + 1);
		speedUpText.gameObject.SetActive(true);
		speedUpTimeLeft = speedUpShowTime;
	}
}
