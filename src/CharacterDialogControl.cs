using UnityEngine;

/// <summary>
/// The cat's speech bubble: a screen-space object kept over the cat, hidden while the ball is in
/// the batting zone.
/// </summary>
public class CharacterDialogControl : MonoBehaviour
{
	public static CharacterDialogControl instance;

	public Vector3 offset = new Vector3(0f, 15f, 0f);
	public GameObject bubble;

	Transform target;
	public Transform mainCharacterTrans
	{
		set { target = value; }
	}

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (target && bubble.activeSelf)
		{
			bubble.transform.position = Camera.main.WorldToScreenPoint(target.position + offset);
		}
	}

	public void SetVisible()
	{
		bubble.SetActive(true);
	}

	public void SetInvisible()
	{
		bubble.SetActive(false);
	}
}
