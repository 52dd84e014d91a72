using UnityEngine;

/// <summary>
/// Base of the saved settings: int values kept in PlayerPrefs, each write saved at once.
/// </summary>
public class Persistence : MonoBehaviour
{
	public virtual void Awake()
	{
	}

	public virtual void Load()
	{
	}

	protected void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	protected int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}
}
