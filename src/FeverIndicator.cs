using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fever gauge: hits fill it toward maxFever; when full it empties, counts a fever and starts it
/// through EventManager. During fever it shows the remaining fever time instead.
/// </summary>
public class FeverIndicator : MonoBehaviour
{
	private static FeverIndicator _instance;
	public static FeverIndicator Instance
	{
		get { return _instance; }
	}

	public float maxFever = 60f;
	public int feverCount = 0;

	private float fever = 0f;
	private bool fevering = false;
	public float Fever { get { return fever; } }
	private Image gauge;
	private Text gaugeText;

	void Awake()
	{
		_instance = this;
		gauge = transform.FindChild("Gauge").GetComponent<Image>();
		gaugeText = transform.FindChild("Text").GetComponent<Text>();
		Draw(0f);
	}

	void OnEnable()
	{
		EventManager.onFeverEnd += OnFeverEnd;
	}

	void OnDisable()
	{
		EventManager.onFeverEnd -= OnFeverEnd;
	}

	public void FeverChange(float delta)
	{
		fever = Mathf.Clamp(fever + delta, 0f, maxFever);
		if (fever >= maxFever && !fevering)
		{
			fever = 0f;
			feverCount++;
			fevering = true;
			Draw(1f);
			EventManager.FeverStart();
			return;
		}
		if (!fevering)
		{
			Draw(fever / maxFever);
		}
	}

	/// <summary>
	/// ratio is the fever time left over the normal fever length, so it can start above 1.
	/// </summary>
	public void SetFeverGauge(float ratio)
	{
		Draw(ratio);
	}

	public void ResetFever()
	{
		fever = 0f;
		feverCount = 0;
		fevering = false;
		Draw(0f);
	}

	private void OnFeverEnd()
	{
		fevering = false;
		Draw(fever / maxFever);
	}

	private void Draw(float ratio)
	{
		gauge.fillAmount = Mathf.Clamp01(ratio);
		gaugeText.text = fevering ? "FEVER" : Mathf.FloorToInt(ratio * 100f) + "%";
	}
}
