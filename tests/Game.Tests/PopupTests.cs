/*
 * Checks what popups and labels display: the heal label of a recovery item for cat 3, a status
 * label's buff animation, and the coin text of the ball upgrade confirmation after a free upgrade.
 */
using System;
using UnityEngine;
using UnityHost;
using Xunit;
using static TestHost;

public class PopupTests
{
	[Fact]
	public void CatThreeHealItemHealsTwiceTheBaseAmountAsTheLabelShows()
	{
		Open("GameScene", edit: d => d.catId = 3);
		PlayerCtrl p = PlayerCtrl.Instance;
		p.hp = 1;
		GameObject item = (GameObject)Resources.Load("Prefabs/item/DIRecover");
		// One prefab and a drop rate of 100 make the drop certain and of that kind. It lands at
		// the ball's position, where the ball collects it within the following second.
		DropItemManager.instance.itemPrefabs = new[] { item };
		DropItemManager.instance.dropRate = 100;
		DropItemManager.instance.DropItem(p.getCurrentBall().tr.position);
		Host.RunSeconds(1f, Dt);
		// Max HP times the item's share, rounded up, then doubled; for example 100 HP and 0.15
		// give 15, doubled to 30, so hp goes from 1 to 31.
		int heal = 2 * (int)Math.Ceiling(p.getUserMaxHP() * item.GetComponent<DIRecover>().hpPercentageToAdd);
		Assert.Equal(1 + heal, p.hp);
		Assert.Contains(Host.ActiveTexts(), t => t.Value == "HP +" + heal);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AttackUpStatusPlaysTheBuffPopup()
	{
		Open("GameScene");
		GameObject label = Build.Go(Host.Find("ScreenUI_Canvas"), "StatusLabel");
		Animator a = Build.Anim(label, "Trigger_BuffPopUp>BuffPopUp", "Trigger_DebuffPopUp>DebuffPopUp");
		Build.Img(label, "Icon");
		StatusLabelControl c = label.AddComponent<StatusLabelControl>();
		// Lets the newly added component run a frame before SetStatus is called.
		Host.RunFrames(1);
		c.SetStatus(((GameObject)StageManager.Instance.enemyList[0]).GetComponent<EnemyBase>(), EnemyStatus.AttackUp);
		Host.RunFrames(1);
		Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("BuffPopUp"));
		Assert.Empty(Host.Errors);
	}

	const string BallPanel = "Canvas/Panels/Panel_ball/", UpgradeContent = "Canvas/Panels/PanelUpgradeConfirm/Content/";

	static string Popup(int ballId)
	{
		// Selects the ball, opens its upgrade confirmation and reads the price text; two frames
		// run after each click.
		Click(BallPanel + "Balls/Ball" + ballId, 2);
		Click(BallPanel + "UpgradeBtn", 2);
		return Text(UpgradeContent + "Coin");
	}

	// The rocket ball (id 7) at level 1 is free while the store holds no "rocket_ball", and OK takes no coins.
	[Fact]
	public void UpgradePopupAfterAFreeOneShowsItsPrice()
	{
		PlayerData pd = Open("StageSelectScene", edit: p => { p.ball[7] = new BallData(0, 0); p.fragment[7] = 60; p.stageCleared[0] = 31; });
		Click("Canvas/Footer/BallTab", 2);
		Assert.Equal("FREE", Popup(7));
		Click(UpgradeContent + "Ok", 2);
		// pd is the live save object, so the coin count reflects the upgrade without a reload.
		Assert.Equal(300, pd.coin);
		Assert.Equal("Lv2", Text(BallPanel + "Balls/Ball7/Level"));
		// The next popup, for ball 0, must show a real price: the second ball_normal cost entry.
		Assert.Equal(Config.Instance._catballCosts["ball_normal"][1].coin.ToString(), Popup(0));
		Assert.Empty(Host.Errors);
	}
}
