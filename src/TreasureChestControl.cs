using System.Collections;
using UnityEngine;

/// <summary>
/// Opens a chest: its AwardControl children pop out one by one (awardCount[box] counts those still
/// inside, so the last one closes the chest), then fly to the coin counter or the shop button.
/// </summary>
public class TreasureChestControl : MonoBehaviour
{
	public Transform[] chests;
	public float awardInterval = 1f;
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
		awardCount = new int[chests.Length];
	}

	public void OpenChest(int boxIndex, PrizeType[] types, int[] ids, int[] nums)
	{
		AwardControl[] awards = chests[boxIndex].GetComponentsInChildren<AwardControl>(true);
		for (int i = 0; i < awards.Length; i++)
		{
			awards[i].gameObject.SetActive(i < types.Length);
		}
		awardCount[boxIndex] = types.Length;
		StartCoroutine(OpenChestCoroutine(boxIndex, awards, types, ids, nums));
	}

	IEnumerator OpenChestCoroutine(int boxIndex, AwardControl[] awards, PrizeType[] types, int[] ids, int[] nums)
	{
		for (int i = 0; i < types.Length; i++)
		{
			awards[i].boxIndex = boxIndex;
			awards[i].SetPrize(types[i], ids[i], nums[i], i);
			awardCount[boxIndex]--;
			awards[i].ShowUp();
			yield return new WaitForSeconds(awardInterval);
		}
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i] == PrizeType.coin)
			{
				awards[i].LeaveToCoin();
			}
			else
			{
				awards[i].LeaveToShop();
			}
		}
	}
}
