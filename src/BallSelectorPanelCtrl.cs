using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ball page ("Panel_ball"): slots "Balls/Ball{id}" (Image, "Name", "Level"), the equipped balls
/// "First" and "Second", and the selected ball's "Detail/Name" and "Detail/Desc". Buttons pick a
/// ball (SelectBall), equip it first or second, open the upgrade popup or the power-up panel.
/// </summary>
public class BallSelectorPanelCtrl : MonoBehaviour
{
	public Penta penta;
	public BallUpgradeAnimationControl upgradeAnimation;
	private int selectedBallId;

	void Start()
	{
		selectedBallId = Game.instance.playerData.firstBallId;
		InitBallPanels();
	}

	private bool IsKnown(int ballId)
	{
		return Game.instance.GetHighestUnlocked() > Config.BALL_UNLOCK_CON[ballId];
	}

	private int GetLevel(int ballId)
	{
		BallData ball;
		return Game.instance.playerData.ball.TryGetValue(ballId, out ball) ? Game.instance.getBallSkillLv(ballId, ball.skillExp) : 0;
	}

	public void InitBallPanels()
	{
		string[,] master = Game.instance.masterBallData;
		for (int i = 0; i < master.GetLength(0); i++)
		{
			Transform slot = transform.FindChild("Balls/Ball" + i);
			bool known = IsKnown(i);
			int level = GetLevel(i);
			slot.GetComponent<Image>().sprite = AtlasManager.dictSprites[known ? master[i, 0] : "Hatena"];
			slot.FindChild("Name").GetComponent<Text>().text = known ? LocalizationManager.dictionary[master[i, 1]] : "???";
			slot.FindChild("Level").GetComponent<Text>().text = level > 0 ? "Lv" + level : string.Empty;
		}
		int second = Game.instance.playerData.secondBallId;
		transform.FindChild("First").GetComponent<Image>().sprite = AtlasManager.dictSprites[master[Game.instance.playerData.firstBallId, 0]];
		Image secondImage = transform.FindChild("Second").GetComponent<Image>();
		secondImage.enabled = second != -1;
		if (second != -1)
		{
			secondImage.sprite = AtlasManager.dictSprites[master[second, 0]];
		}
		bool selectedKnown = IsKnown(selectedBallId);
		transform.FindChild("Detail/Name").GetComponent<Text>().text = selectedKnown ? LocalizationManager.dictionary[master[selectedBallId, 1]] : "???";
		transform.FindChild("Detail/Desc").GetComponent<Text>().text = selectedKnown ? LocalizationManager.dictionary[master[selectedBallId, 1] + "_desc"] : LocalizationManager.GetReplacableString("ball_unlock_desc", Config.BALL_UNLOCK_CON[selectedBallId].ToString());
		penta.UpdateUI(selectedBallId, GetLevel(selectedBallId));
	}

	public void SelectBall(int ballId)
	{
		selectedBallId = ballId;
		InitBallPanels();
	}

	public void OnClickFirst()
	{
		PlayerData data = Game.instance.playerData;
		if (!data.ball.ContainsKey(selectedBallId))
		{
			return;
		}
		if (selectedBallId == data.secondBallId)
		{
			data.secondBallId = data.firstBallId;
		}
		data.firstBallId = selectedBallId;
		Game.instance.saveLocalUserData();
		InitBallPanels();
	}

	public void OnClickSecond()
	{
		PlayerData data = Game.instance.playerData;
		// The first slot is never left empty, so the first ball moves to the second slot only by a swap.
		if (!data.ball.ContainsKey(selectedBallId) || (selectedBallId == data.firstBallId && data.secondBallId == -1))
		{
			return;
		}
		if (selectedBallId == data.firstBallId)
		{
			data.firstBallId = data.secondBallId;
		}
		data.secondBallId = selectedBallId;
		Game.instance.saveLocalUserData();
		InitBallPanels();
	}

	public void OnClickPowerup()
	{
		if (Game.instance.playerData.ball.ContainsKey(selectedBallId))
		{
			PowerupUIManager.instance.Show(selectedBallId);
		}
	}

	/// <summary>
	/// Opens PanelUpgradeConfirm: unlock for a ball not owned (level 0), else upgrade of its
	/// level; OK pays the coins the popup shows and the fragments and raises the level, refused
	/// when short or at level 6.
	/// </summary>
	public void OnClickUpgrade()
	{
		int ballId = selectedBallId;
		int level = GetLevel(ballId);
		CatballCost cost = Config.Instance._catballCosts[Game.instance.masterBallData[ballId, 1]][Mathf.Clamp(level, 0, 5)];
		bool hasEnoughCoin = Game.instance.getUserCoin() >= cost.coin;
		bool hasEnoughFragments = Game.instance.playerData.fragment[ballId] >= cost.fragment;
		PanelUpgradeConfirm.Instance.Show(level == 0, ballId, level, hasEnoughCoin, hasEnoughFragments, delegate
		{
			int coin = PanelUpgradeConfirm.Instance.IsFreeForOldUsers ? 0 : cost.coin;
			if (!hasEnoughFragments || level >= 6 || !IsKnown(ballId) || !Game.instance.spendCoin(coin))
			{
				return;
			}
			Game.instance.playerData.fragment[ballId] -= cost.fragment;
			if (level == 0)
			{
				Game.instance.playerData.ball.Add(ballId, new BallData(0, 0));
				upgradeAnimation.NewBallComeOut();
			}
			else
			{
				// Skill exp goes up to the threshold of the next level.
				Game.instance.playerData.ball[ballId].skillExp = Config.Instance.ballSkillExp[level];
				upgradeAnimation.LevelUp();
			}
			Game.instance.saveLocalUserData();
			HeaderUIManager.instance.RefreshAll();
			InitBallPanels();
		});
	}
}
