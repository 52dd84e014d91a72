using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Number shown in a child Text that counts toward its target a tenth of the gap per frame (at least 1).
/// </summary>
public class CountUpIndicator : MonoBehaviour
{
	protected int number = 0;
	protected int targetNumber = 0;
	private Text label;

	protected virtual void Awake()
	{
		label = GetComponentInChildren<Text>();
		Draw();
	}

	void Update()
	{
		if (number == targetNumber)
		{
			return;
		}
		int step = (targetNumber - number) / 10;
		if (step == 0)
		{
			step = targetNumber > number ? 1 : -1;
		}
		number += step;
		Draw();
	}

	public void AddTargetNumber(int n)
	{
		targetNumber += n;
	}

	public void Set(int n)
	{
		number = n;
		targetNumber = n;
		Draw();
	}

	private void Draw()
	{
		label.text = number.ToString();
	}
}
