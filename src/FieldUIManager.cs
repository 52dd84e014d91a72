using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Battle-field UI on the screen canvas: floating damage/item labels, enemy gauges, aim marks,
/// and the player and combo HUDs. Its transform is the canvas-centred parent of what it creates.
/// </summary>
public class FieldUIManager : MonoBehaviour
{
	private static FieldUIManager _instance;
	public static FieldUIManager Instance
	{
		get { return _instance; }
	}

	public PlayerIndicator PlayerIndicator;
	public ComboIndicator ComboIndicator
	{
		get { return ComboIndicator.Instance; }
	}

	public GameObject labelPrefab;
	public GameObject enemyIndicatorPrefab;
	public GameObject bossIndicatorPrefab;
	public AimingMark[] aimingMarks;
	public float labelTime = 1f;
	public float labelRiseSpeed = 60f;

	private Canvas canvas;

	void Awake()
	{
		_instance = this;
		canvas = GetComponentInParent<Canvas>();
	}

	/// <summary>
	/// Screen point to this canvas's local space: offset from the screen centre over the canvas scale.
	/// </summary>
	public Vector3 ScreenToCanvas(Vector3 screenPos)
	{
		Vector3 pos = screenPos - new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		pos.z = 0f;
		return pos / canvas.scaleFactor;
	}

	public void AddDamageLabel(Vector3 worldPos, float value, DamageType type)
	{
		string text = ((int)value).ToString();
		Color color = Color.white;
		switch (type)
		{
			case DamageType.critical:
				text += "!";
				color = Color.yellow;
				break;
			case DamageType.skill:
				color = new Color(1f, 0.5f, 0f);
				break;
			case DamageType.recover:
				text = "+" + text;
				color = Color.green;
				break;
		}
		AddLabel(worldPos, text, color);
	}

	public void AddItemLabel(Vector3 worldPos, float value, DamageType type)
	{
		string text = "";
		switch (type)
		{
			case DamageType.itemFever:
				text = "FEVER UP";
				break;
			case DamageType.itemHaste:
				text = "SPEED x" + value;
				break;
			case DamageType.itemPowerUp:
				text = "POWER UP";
				break;
			case DamageType.itemRecover:
				text = "HP +" + (int)value;
				break;
			case DamageType.itemSkillPoint:
				text = "SP UP";
				break;
		}
		AddLabel(worldPos, text, Color.cyan);
	}

	public void AddStaffLabel(Vector3 worldPos, string text)
	{
		AddLabel(worldPos, text, Color.white);
	}

	public EnemyIndicator AddIndicator(EnemyBase enemy, bool isBoss)
	{
		GameObject obj = Instantiate(isBoss ? bossIndicatorPrefab : enemyIndicatorPrefab) as GameObject;
		obj.transform.SetParent(transform, false);
		EnemyIndicator indicator = obj.GetComponent<EnemyIndicator>();
		indicator.follow = !isBoss;
		indicator.SetEnemy(enemy);
		return indicator;
	}

	/// <summary>
	/// Puts the first free aim mark (or the first one if all are busy) at the tapped point.
	/// </summary>
	public void DeployMark(Vector2 screenPos)
	{
		AimingMark mark = aimingMarks[0];
		foreach (AimingMark m in aimingMarks)
		{
			if (m.IsVacent())
			{
				mark = m;
				break;
			}
		}
		mark.AimAt(screenPos);
	}

	private void AddLabel(Vector3 worldPos, string text, Color color)
	{
		GameObject obj = Instantiate(labelPrefab) as GameObject;
		obj.transform.SetParent(transform, false);
		obj.transform.localPosition = ScreenToCanvas(Camera.main.WorldToScreenPoint(worldPos));
		Text label = obj.GetComponent<Text>();
		label.text = text;
		label.color = color;
		StartCoroutine(FloatLabelCoroutine(obj.transform));
	}

	IEnumerator FloatLabelCoroutine(Transform label)
	{
		for (float t = 0f; t < labelTime; t += Time.deltaTime)
		{
			label.localPosition += Vector3.up * labelRiseSpeed * Time.deltaTime;
			yield return null;
		}
		Destroy(label.gameObject);
	}
}
