using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HP and charge (SP) gauges of one enemy, made by FieldUIManager.AddIndicator. A normal gauge
/// follows its enemy on screen; a boss gauge stays where its prefab puts it. It goes away with the
/// enemy.
/// </summary>
public class EnemyIndicator : MonoBehaviour
{
	public bool follow = true;
	public float offSet = 60f;

	private EnemyBase enemy;
	private float hp;
	private float maxHp;
	private Image hpBar;
	private Image spBar;

	void Awake()
	{
		hpBar = transform.FindChild("HP").GetComponent<Image>();
		spBar = transform.FindChild("SP").GetComponent<Image>();
	}

	void Update()
	{
		if (follow)
		{
			Vector3 screenPos = Camera.main.WorldToScreenPoint(enemy.transform.position);
			screenPos.y += offSet;
			transform.localPosition = FieldUIManager.Instance.ScreenToCanvas(screenPos);
		}
	}

	public void SetEnemy(EnemyBase pEnemy)
	{
		enemy = pEnemy;
		Reset();
	}

	/// <summary>
	/// Full HP bar of the enemy's current HP and an empty charge gauge.
	/// </summary>
	public void Reset()
	{
		hp = enemy.HP;
		maxHp = enemy.HP;
		spBar.fillAmount = 0f;
		DrawHP();
	}

	/// <summary>
	/// A refill above the bar's maximum raises the maximum (after ResetHPFromZero the next gain sets it).
	/// </summary>
	public void HPChange(float delta)
	{
		hp = Mathf.Max(hp + delta, 0f);
		if (hp > maxHp)
		{
			maxHp = hp;
		}
		DrawHP();
	}

	public void ResetHPFromZero()
	{
		hp = 0f;
		maxHp = 0f;
		DrawHP();
	}

	public void SPChange(float ratio)
	{
		spBar.fillAmount = Mathf.Clamp01(ratio);
	}

	public void HideIndicators()
	{
		gameObject.SetActive(false);
	}

	public void ShowIndicators()
	{
		gameObject.SetActive(true);
	}

	private void DrawHP()
	{
		hpBar.fillAmount = maxHp > 0f ? hp / maxHp : 0f;
	}
}
