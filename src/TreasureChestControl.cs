using UnityEngine;

/// <summary>
/// The chest panel: awardCount[box] counts the awards still inside each chest, so the last one closes it.
/// </summary>
public class TreasureChestControl : MonoBehaviour
{
	public int[] awardCount;

	private static TreasureChestControl _instance;
	public static TreasureChestControl Instance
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
}
