using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

public class HudTests
{
	const string Close = "ScreenUI_Canvas/Tutorial/Panel/Close";

	// A new player's battle, seeded, run up to the wave-1 hint; returns the save file.
	static string Begin()
	{
		Scenes.RegisterAll();
		string prefs = TestHost.Fresh();
		Random.seed = 1;
		Host.LoadScene("GameScene");
		Host.RunSeconds(8f, 1f / 30f);
		return prefs;
	}

	static string Text(string path)
	{
		return Host.ActiveTexts().Where(t => t.Key == "ScreenUI_Canvas/" + path).Select(t => t.Value).FirstOrDefault();
	}

	// Drags the waiting ball over the strike line toward a screen point.
	static void Strike(Vector2 target)
	{
		Vector2 from = new Vector2(320f, 241f), step = (target - from).normalized * 60f;
		Host.PointerDown(from);
		for (int i = 1; i <= 3; i++)
		{
			Host.RunFrames(1);
			Host.PointerMove(from + step * i);
		}
		Host.RunFrames(1);
		Host.PointerUp(from + step * 3);
		Host.RunFrames(1);
	}

	static BallCtrl Ball
	{
		get { return PlayerCtrl.Instance.getCurrentBall(); }
	}

	static EnemyBase Nearest()
	{
		return StageManager.Instance.enemyList.Cast<GameObject>().Where(g => g).Select(g => g.GetComponent<EnemyBase>())
			.OrderBy(e => e.transform.position.z).FirstOrDefault();
	}

	// Runs frames, striking at the nearest enemy whenever the ball waits behind the line, until done() holds.
	static bool PlayUntil(System.Func<bool> done, float seconds = 30f)
	{
		for (float t = 0f; t < seconds; t += 1f / 30f)
		{
			if (done())
				return true;
			EnemyBase e = Nearest();
			if (e && Ball && Ball.tr.position.z < -34f && Ball.ballVelocity.z <= 0f)
				Strike(Camera.main.WorldToScreenPoint(e.transform.position));
			Host.RunFrames(1, 1f / 30f);
		}
		return false;
	}

	[Fact]
	public void WaveOneHintLocksTouchesUntilClosedAndStaysClosedNextRun()
	{
		string prefs = Begin();
		Assert.Equal(LocalizationManager.dictionary["tutorial_0"], Text("Tutorial/Panel/Text"));
		Strike(new Vector2(320f, 600f));
		Assert.Equal(Vector3.zero, Ball.ballVelocity);

		Assert.True(Host.Click(Close));
		Assert.Null(Text("Tutorial/Panel/Text"));
		Strike(new Vector2(320f, 600f));
		Assert.NotEqual(Vector3.zero, Ball.ballVelocity);

		Host.Reset();
		Host.PlayerPrefsPath = prefs;
		Host.LoadScene("GameScene");
		Host.RunSeconds(8f, 1f / 30f);
		Assert.True(Game.instance.playerData.tutorialDone[0]);
		Assert.Null(Text("Tutorial/Panel/Text"));
		Strike(new Vector2(320f, 600f));
		Assert.NotEqual(Vector3.zero, Ball.ballVelocity);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ComboRisesWithHitsAndResetsWhenTheBallComesBackWithoutOne()
	{
		Begin();
		Host.Click(Close);
		Assert.Null(Text("ComboHUD/Combo/Text"));
		Assert.True(PlayUntil(() => Text("ComboHUD/Combo/Text") == "1"));
		Assert.True(PlayUntil(() => Text("ComboHUD/Combo/Text") == "2"));

		Assert.True(PlayUntil(() => Ball.tr.position.z < -34f && Ball.ballVelocity.z <= 0f, 5f));
		Strike(new Vector2(320f, 600f));
		Assert.True(PlayUntil(() => Text("ComboHUD/Combo/Text") == null, 10f));
		Assert.Equal(0, ComboIndicator.Instance.getCombo());
		Assert.True(ComboIndicator.Instance.getMaxCombo() >= 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FullFeverGaugeStartsFever()
	{
		Begin();
		Host.Click(Close);
		FeverIndicator.Instance.maxFever = 2f;
		Assert.True(PlayUntil(() => Text("FeverHUD/Text") == "50%"));
		Assert.False(PlayerCtrl.Instance.IsFevering());
		Assert.True(PlayUntil(() => Text("FeverHUD/Text") == "FEVER", 10f));
		Assert.True(PlayerCtrl.Instance.IsFevering());
		Assert.Contains("special: Sound/bgm_fever_0", AudioManager.Instance.ChannelSummary());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnemyGaugeFollowsItsEnemyAndItsHp()
	{
		Begin();
		Host.Click(Close);
		EnemyBase enemy = Nearest();
		Image hp = enemy.Indicator.transform.FindChild("HP").GetComponent<Image>();
		Assert.Equal(1f, hp.fillAmount);
		Assert.True(PlayUntil(() => enemy.HP < enemy.HPMax));
		Assert.Equal(enemy.HP / enemy.HPMax, hp.fillAmount, 3);
		Assert.Contains(Host.ActiveTexts(), t => t.Key.EndsWith("DamageLabel(Clone)") && t.Value.TrimEnd('!') == (enemy.HPMax - enemy.HP).ToString());
		Host.RunFrames(1);
		Vector2 screen = Camera.main.WorldToScreenPoint(enemy.transform.position);
		Vector2 gauge = enemy.Indicator.transform.localPosition + new Vector3(320f, 568f - enemy.Indicator.offSet, 0f);
		Assert.True((screen - gauge).magnitude < 3f, screen + " " + gauge);

		EnemyIndicator indicator = enemy.Indicator;
		Assert.True(PlayUntil(() => enemy.HP <= 0f));
		Host.RunSeconds(3f, 1f / 30f);
		Assert.False(indicator);
		Assert.Equal(Game.instance.stagePlayData.StageCoin.ToString(), Text("CoinHUD/Text"));
		Assert.NotEqual("0", Text("SoulHUD/Text"));
		Assert.Empty(Host.Errors);
	}
}
