using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rally HUD: the count of returns in a row, shown in a child Text.
/// </summary>
public class RallyIndicator : MonoBehaviour
{
	private static RallyIndicator _instance;
	public static RallyIndicator Instance
	{
		get { return _instance; }
	}

	private int rally = 0;
	private Text rallyText;

	void Awake()
	{
		_instance = this;
		rallyText = GetComponentInChildren<Text>();
		ResetRally();
	}

	/// <summary>
	/// One more strike in the rally; keeps the stage's best rally and returns the new count.
	/// </summary>
	public int AddRally()
	{
		rally++;
		rallyText.text = rally.ToString();
		Game.instance.stagePlayData.StageMaxRally = Mathf.Max(Game.instance.stagePlayData.StageMaxRally, rally);
		return rally;
	}

	public void ResetRally()
	{
		rally = 0;
		rallyText.text = rally.ToString();
	}
}
