/*
 * Drives the battle HUD through simulated play and checks what the screen shows against game
 * state: the wave-1 hint, the combo counter, the fever gauge and an enemy's floating HP gauge.
 * Each test opens a new save, closes the hint where needed, then calls PlayUntil to tap the
 * nearest enemy frame by frame until a HUD text reaches the awaited value. Texts are looked up by
 * hierarchy path under ScreenUI_Canvas, and null means the element is hidden.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;
using static TestHost;

public class HudTests
{
	// Close closes the wave-1 hint; Straight drags the ball straight up over the strike line.
	const string Close = "ScreenUI_Canvas/Tutorial/Panel/Close", Straight = "swipe 320 241 320 421";

	/// <summary>
	/// Prefixes the canvas root, so Hud("FeverHUD/Text") reads "ScreenUI_Canvas/FeverHUD/Text".
	/// </summary>
	static string Hud(string path) => Text("ScreenUI_Canvas/" + path);

	static BallCtrl Ball
	{
		// Read again on each access, because the current ball can change while frames run.
		get { return PlayerCtrl.Instance.getCurrentBall(); }
	}

	static EnemyBase Nearest()
	{
		// Destroyed entries compare false as Unity objects and are dropped before GetComponent.
		// The enemy with the smallest z comes first, and the result is null when the list is
		// empty.
		return StageManager.Instance.enemyList.Cast<GameObject>().Where(g => g).Select(g => g.GetComponent<EnemyBase>())
			.OrderBy(e => e.transform.position.z).FirstOrDefault();
	}

	// Runs frames, striking at the nearest enemy whenever the ball waits behind the line, until done() holds.
	static bool PlayUntil(System.Func<bool> done, float seconds = 30f)
	{
		// Time advances by Dt (1/30 s) per frame, so the default 30 s allows about 900 frames. The
		// method returns false if done() never held.
		for (float t = 0f; t < seconds; t += Dt)
		{
			if (done())
				return true;
			EnemyBase e = Nearest();
			// A tap is sent only while the ball is behind z = -34 and not moving forward;
			// otherwise the frame just runs.
			if (e && Ball && Ball.tr.position.z < -34f && Ball.ballVelocity.z <= 0f)
				Do("tap", e.transform.position);
			Host.RunFrames(1, Dt);
		}
		return false;
	}

	[Fact]
	public void WaveOneHintLocksTouchesUntilClosedAndStaysClosedNextRun()
	{
		Open("GameScene");
		Assert.Equal(LocalizationManager.dictionary["tutorial_0"], Hud("Tutorial/Panel/Text"));
		Do(Straight);
		// While the hint is open, touches are locked, so the swipe leaves the ball at rest.
		Assert.Equal(Vector3.zero, Ball.ballVelocity);

		Click(Close, 0);
		Assert.Null(Hud("Tutorial/Panel/Text"));
		Do(Straight);
		Assert.NotEqual(Vector3.zero, Ball.ballVelocity);

		// Restart rereads the same PlayerPrefs file, so a set tutorialDone[0] shows that closing
		// the hint was saved.
		Restart("GameScene");
		Assert.True(Game.instance.playerData.tutorialDone[0]);
		Assert.Null(Hud("Tutorial/Panel/Text"));
		Do(Straight);
		Assert.NotEqual(Vector3.zero, Ball.ballVelocity);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ComboRisesWithHitsAndResetsWhenTheBallComesBackWithoutOne()
	{
		Open("GameScene");
		Click(Close, 0);
		Assert.Null(Hud("ComboHUD/Combo/Text"));
		Assert.True(PlayUntil(() => Hud("ComboHUD/Combo/Text") == "1"));
		Assert.True(PlayUntil(() => Hud("ComboHUD/Combo/Text") == "2"));

		// Waits up to 5 s for the ball to be back behind the line, then swipes straight up so it
		// targets no enemy. The combo text vanishing shows the reset, while the max combo keeps
		// the earlier 2.
		Assert.True(PlayUntil(() => Ball.tr.position.z < -34f && Ball.ballVelocity.z <= 0f, 5f));
		Do(Straight);
		Assert.True(PlayUntil(() => Hud("ComboHUD/Combo/Text") == null, 10f));
		Assert.Equal(0, ComboIndicator.Instance.getCombo());
		Assert.True(ComboIndicator.Instance.getMaxCombo() >= 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FullFeverGaugeStartsFever()
	{
		Open("GameScene");
		Click(Close, 0);
		// A small maximum lets the gauge fill within a few hits.
		FeverIndicator.Instance.maxFever = 2f;
		Assert.True(PlayUntil(() => Hud("FeverHUD/Text") == "50%"));
		Assert.False(PlayerCtrl.Instance.IsFevering());
		Assert.True(PlayUntil(() => Hud("FeverHUD/Text") == "FEVER", 10f));
		Assert.True(PlayerCtrl.Instance.IsFevering());
		Assert.Contains("special: Sound/bgm_fever_0", AudioManager.Instance.ChannelSummary());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnemyGaugeFollowsItsEnemyAndItsHp()
	{
		Open("GameScene");
		Click(Close, 0);
		EnemyBase enemy = Nearest();
		Image hp = enemy.Indicator.transform.FindChild("HP").GetComponent<Image>();
		Assert.Equal(1f, hp.fillAmount);
		Assert.True(PlayUntil(() => enemy.HP < enemy.HPMax));
		// The fill must equal HP/HPMax to 3 decimals; for example 30 of 40 HP gives 0.75.
		Assert.Equal(enemy.HP / enemy.HPMax, hp.fillAmount, 3);
		// After the first damage, HPMax minus HP is that hit's damage, which the label shows with
		// any trailing '!' removed.
		Assert.Contains(Host.ActiveTexts(), t => t.Key.EndsWith("DamageLabel(Clone)") && t.Value.TrimEnd('!') == (enemy.HPMax - enemy.HP).ToString());
		Host.RunFrames(1);
		Vector2 screen = Camera.main.WorldToScreenPoint(enemy.transform.position);
		// Adds the same screen centre (320, 568) that TestHost.Do uses, less the indicator's
		// offSet. The gauge must sit within 3 px of the enemy's projected point.
		Vector2 gauge = enemy.Indicator.transform.localPosition + new Vector3(320f, 568f - enemy.Indicator.offSet, 0f);
		Assert.True((screen - gauge).magnitude < 3f, screen + " " + gauge);

		// Kept in a local so that, after the enemy dies, the destroyed indicator can be checked to
		// compare false.
		EnemyIndicator indicator = enemy.Indicator;
		Assert.True(PlayUntil(() => enemy.HP <= 0f));
		Host.RunSeconds(3f, Dt);
		Assert.False(indicator);
		Assert.Equal(Game.instance.stagePlayData.StageCoin.ToString(), Hud("CoinHUD/Text"));
		Assert.NotEqual("0", Hud("SoulHUD/Text"));
		Assert.Empty(Host.Errors);
	}
}
