using UnityEngine;

/// <summary>
/// The cat's batting zone behind the reference line: spread open at round start, closed by a
/// special wall while the current ball's skill asks for it (the balls then bounce off the line),
/// and showing the item buff icons.
/// </summary>
public class BattingZone : MonoBehaviour
{
	static BattingZone instance;
	public static BattingZone Instance
	{
		get { return instance; }
	}

	GameObject zone;
	GameObject specialWall;
	bool wallOn;

	/// <summary>
	/// True while the special wall closes the zone.
	/// </summary>
	public bool IsClosed
	{
		get { return wallOn; }
	}

	void Awake()
	{
		instance = this;
		zone = transform.Find("Zone").gameObject;
		specialWall = transform.Find("SpecialWall").gameObject;
	}

	void Update()
	{
		PlayerCtrl player = PlayerCtrl.Instance;
		if (!wallOn && player.IsInSkilling() && player.isToCloseBattingZone())
		{
			wallOn = true;
			specialWall.SetActive(true);
		}
		else if (wallOn && !player.IsInSkilling())
		{
			CancelSpecialWall();
		}
	}

	public void Spread()
	{
		zone.SetActive(true);
	}

	public void CancelSpecialWall()
	{
		wallOn = false;
		specialWall.SetActive(false);
	}

	public void SetBuffIcon(BuffIconState state)
	{
		transform.Find("BuffIcons/" + state).gameObject.SetActive(true);
	}

	public void RemoveBuffIcon(BuffIconState state)
	{
		transform.Find("BuffIcons/" + state).gameObject.SetActive(false);
	}
}
