/*
 * Drops a random soul prefab at a position, using percentage rates.
 */
using UnityEngine;

public class SoulManager : MonoBehaviour {

	public GameObject[] soulPrefabs;
	public int[] soulRates;
	
	private int[] soulCounter;
	private int[] randomList = new int[100];

	
	// Use this for initialization
	void Start () {
		soulCounter = new int[soulPrefabs.Length];
		// Start fills a 100-slot table in which prefab i takes soulRates[i] slots and unused slots
		// stay -1. The rates must sum to 100 or less.
		for (int i = 0; i < 100; i++) {
			randomList[i] = -1;
		}
		int counter = 0;
		for (int i = 0; i < soulPrefabs.Length; i++) {
			soulCounter[i] = 0;
			// For example, rates {10, 5} give prefab 0 a 10% chance, prefab 1 a 5% chance, and no
			// drop 85% of the time.
			for(int rate = 0; rate < soulRates[i]; rate++){
				randomList[counter++] = i;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void DropSoul(Vector3 pos){
		// A -1 result means this draw drops nothing.
		int lottery = Lottery();
		if (lottery == -1) {
			return;
		}
		if (lottery < randomList.Length && soulPrefabs [lottery] != null) {
			GameObject.Instantiate (soulPrefabs [lottery], pos, Quaternion.identity);
			soulCounter[lottery]++;
		}
	}

	private int Lottery(){
		// The integer Random.Range excludes its upper bound, so this picks slots 0 through 99.
		int randomValue = Random.Range (0, randomList.Length);
		return randomList [randomValue];
	}
}
