using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player HUD: HP bar and text (bar slides to a new value), TOUGHEN shell bar over the HP scale,
/// and the SP gauge with the skill level reached.
/// </summary>
public class PlayerIndicator : MonoBehaviour
{
	/// <summary>
	/// SP needed for skill levels 1-3; the last one is the SP maximum.
	/// </summary>
	public float[] spSkillLevelValue = { 100f, 200f, 300f };
	public float barSpeed = 1f;

	private float sp = 0f;
	private float hpFill = 1f;
	private float shellFill = 0f;
	private Image hpBar;
	private Image shellBar;
	private Image spBar;
	private Text hpText;
	private Text spText;

	void Awake()
	{
		hpBar = transform.FindChild("HPBar").GetComponent<Image>();
		shellBar = transform.FindChild("ShellBar").GetComponent<Image>();
		spBar = transform.FindChild("SPBar").GetComponent<Image>();
		hpText = transform.FindChild("HPText").GetComponent<Text>();
		spText = transform.FindChild("SPText").GetComponent<Text>();
		shellBar.fillAmount = 0f;
	}

	void Update()
	{
		hpBar.fillAmount = Mathf.MoveTowards(hpBar.fillAmount, hpFill, barSpeed * Time.deltaTime);
		shellBar.fillAmount = Mathf.MoveTowards(shellBar.fillAmount, shellFill, barSpeed * Time.deltaTime);
	}

	// The HUD reads PlayerCtrl.Instance, which is set before PlayerCtrl.Start calls this.
	public void SetPlayer(PlayerCtrl pPlayer)
	{
	}

	public void SetHP(int hp)
	{
		int maxHp = PlayerCtrl.Instance.getUserMaxHP();
		hpFill = (float)hp / maxHp;
		hpText.text = hp + "/" + maxHp;
	}

	public void SetHPImmediately(float hp)
	{
		SetHP((int)hp);
		hpBar.fillAmount = hpFill;
	}

	public void SetShellHP(int oldValue, int newValue)
	{
		shellBar.fillAmount = (float)oldValue / PlayerCtrl.Instance.getUserMaxHP();
		shellFill = (float)newValue / PlayerCtrl.Instance.getUserMaxHP();
	}

	public void SetShellHpBar(float value)
	{
		shellFill = value;
		shellBar.fillAmount = value;
	}

	public void setSkillParameters()
	{
		spBar.fillAmount = sp / spSkillLevelValue[spSkillLevelValue.Length - 1];
		spText.text = "SP " + (int)sp + " Lv" + GetCurrentSPLevel();
	}

	public void Reset()
	{
		sp = 0f;
		SetHPImmediately(PlayerCtrl.Instance.hp);
		SetShellHpBar(0f);
		setSkillParameters();
	}

	public void SPChange(float delta)
	{
		sp += delta;
		setSkillParameters();
	}

	/// <summary>
	/// Number of skill levels whose SP is reached (0 below the first).
	/// </summary>
	public int GetCurrentSPLevel()
	{
		int level = 0;
		while (level < spSkillLevelValue.Length && sp >= spSkillLevelValue[level])
		{
			level++;
		}
		return level;
	}
}
