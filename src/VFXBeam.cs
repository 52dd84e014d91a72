using UnityEngine;
using System.Collections;

/// <summary>
/// Beam drawn with the LineRenderer of its object, from the object to a target for a while.
/// </summary>
public class VFXBeam : MonoBehaviour
{
	public bool isBoss;
	public float width = 1.5f;
	public float bossWidth = 8f;

	private LineRenderer line;

	void Awake()
	{
		line = GetComponent<LineRenderer>();
		line.enabled = false;
	}

	public void ShootBeam(Vector3 target, float duration)
	{
		float w = isBoss ? bossWidth : width;
		line.SetWidth(w, w);
		line.SetPosition(0, transform.position);
		line.SetPosition(1, target);
		line.enabled = true;
		StopAllCoroutines();
		StartCoroutine(HideCoroutine(duration));
	}

	IEnumerator HideCoroutine(float duration)
	{
		yield return new WaitForSeconds(duration);
		line.enabled = false;
	}
}
