using System;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class SlipTests
{
	static void Battle(int catId)
	{
		Scenes.RegisterAll();
		TestHost.Fresh();
		Game.instance.playerData.catId = catId;
		Game.instance.saveLocalUserData();
		Host.LoadScene("GameScene");
		Host.RunSeconds(8f, 1f / 30f);
	}

	[Fact]
	public void CatThreeHealItemHealsTwiceTheBaseAmountAsTheLabelShows()
	{
		Battle(3);
		PlayerCtrl p = PlayerCtrl.Instance;
		p.hp = 1;
		GameObject item = (GameObject)Resources.Load("Prefabs/item/DIRecover");
		DropItemManager.instance.itemPrefabs = new[] { item };
		DropItemManager.instance.dropRate = 100;
		DropItemManager.instance.DropItem(p.getCurrentBall().tr.position);
		Host.RunSeconds(1f, 1f / 30f);
		int heal = 2 * (int)Math.Ceiling(p.getUserMaxHP() * item.GetComponent<DIRecover>().hpPercentageToAdd);
		Assert.Equal(1 + heal, p.hp);
		Assert.Contains(Host.ActiveTexts(), t => t.Value == "HP +" + heal);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AttackUpStatusPlaysTheBuffPopup()
	{
		Battle(0);
		GameObject label = B.Go(Host.Find("ScreenUI_Canvas"), "StatusLabel");
		Animator a = B.Anim(label, "Trigger_BuffPopUp>BuffPopUp", "Trigger_DebuffPopUp>DebuffPopUp");
		B.Img(label, "Icon");
		StatusLabelControl c = label.AddComponent<StatusLabelControl>();
		Host.RunFrames(1);
		c.SetStatus(((GameObject)StageManager.Instance.enemyList[0]).GetComponent<EnemyBase>(), EnemyStatus.AttackUp);
		Host.RunFrames(1);
		Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("BuffPopUp"));
		Assert.Empty(Host.Errors);
	}

	const string P = "Canvas/Panels/Panel_ball/", U = "Canvas/Panels/PanelUpgradeConfirm/Content/";

	static void Click(string path)
	{
		Assert.True(Host.Click(path), path);
		Host.RunFrames(2);
	}

	static string Popup(int ballId)
	{
		Click(P + "Balls/Ball" + ballId);
		Click(P + "UpgradeBtn");
		return Host.Find(U + "Coin").GetComponent<Text>().text;
	}

	// The rocket ball (id 7) at level 1 is free while the store holds no "rocket_ball".
	[Fact]
	public void UpgradePopupAfterAFreeOneShowsItsPrice()
	{
		Scenes.RegisterAll();
		TestHost.Fresh();
		Game.instance.playerData.ball[7] = new BallData(0, 0);
		Host.LoadScene("StageSelectScene");
		Host.RunFrames(3);
		Click("Canvas/Footer/BallTab");
		Assert.Equal("FREE", Popup(7));
		Click(U + "No");
		Assert.Equal(Config.Instance._catballCosts["ball_normal"][1].coin.ToString(), Popup(0));
		Assert.Empty(Host.Errors);
	}
}
