using UnityEngine;
using System.Collections;

/// <summary>
/// Result banner letters (the children): after a delay they appear one by one, letterInterval apart.
/// </summary>
public class WinLoseLetters : MonoBehaviour
{
	public float letterInterval = 0.1f;

	public void Show(float delay)
	{
		Hide();
		StartCoroutine(ShowCoroutine(delay));
	}

	public void Hide()
	{
		StopAllCoroutines();
		foreach (Transform letter in transform)
		{
			letter.gameObject.SetActive(false);
		}
	}

	IEnumerator ShowCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		foreach (Transform letter in transform)
		{
			letter.gameObject.SetActive(true);
			yield return new WaitForSeconds(letterInterval);
		}
	}
}
