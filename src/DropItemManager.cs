using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drop items on the field: a dying enemy may leave one, and a ball passing over it picks it up
/// (the item's animator then plays "Get", whose SpawnItemVFX event uses the item).
/// </summary>
public class DropItemManager : MonoBehaviour
{
	public GameObject[] itemPrefabs;
	public int dropRate = 10;
	public float pickRadius = 5f;

	private List<GameObject> items = new List<GameObject>();

	private static DropItemManager _instance;
	public static DropItemManager instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void Update()
	{
		for (int i = items.Count - 1; i >= 0; i--)
		{
			GameObject item = items[i];
			if (item == null)
			{
				items.RemoveAt(i);
				continue;
			}
			foreach (BallCtrl ball in PlayerCtrl.Instance.balls)
			{
				Vector3 d = ball.tr.position - item.transform.position;
				d.y = 0f;
				if (d.magnitude < pickRadius)
				{
					item.GetComponentInChildren<Animator>().SetTrigger("Trigger_Get");
					items.RemoveAt(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Leaves a random item at pos with a chance of dropRate percent.
	/// </summary>
	public void DropItem(Vector3 pos)
	{
		if (Random.Range(0, 100) >= dropRate)
		{
			return;
		}
		pos.y = 0f;
		items.Add(Instantiate(itemPrefabs[Random.Range(0, itemPrefabs.Length)], pos, Quaternion.identity) as GameObject);
	}

	/// <summary>
	/// Removes the items still lying on the field.
	/// </summary>
	public void Reset()
	{
		foreach (GameObject item in items)
		{
			if (item != null)
			{
				Destroy(item);
			}
		}
		items.Clear();
	}
}
