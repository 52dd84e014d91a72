/*
 * Serializable record of unlock flags, shop item levels, and best wave with its time.
 */
using UnityEngine;

[System.Serializable]
public class EndlessData {
	public bool[] unlocked; //해금여부
	public int[] shopItem; // 현재 레벨

	public int bestWave;
	public float bestWaveTime;
}
