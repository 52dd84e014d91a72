/*
 * Plays battle stages end to end: kills and wave clears, losing and reviving, winning the staff
 * roll, an item pickup, two bosses' phases and a tank's skill cooldown. Start writes a save with
 * tutorials done and seed 8, sets the cat's jumpLevel to the wanted wave, and makes the chosen
 * ball owned and first. Shoot taps a field point and watches 2.5 s for a damage label. Progress is
 * read from StageManager, PlayerCtrl and HUD texts, and each test requires that the host logged no
 * errors.
 */
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using static TestHost;

public class StageTests
{
	static StageManager Start(string scene, int wave = 1, int ballId = 0)
	{
		Open(scene, 8, true, p =>
		{
			// Set inside the edit so it applies before the save is written and the scene loads at
			// that wave.
			Game.instance.jumpLevel[p.catId] = wave;
			p.firstBallId = ballId;
			p.ball[ballId] = new BallData(0, 0);
		});
		return StageManager.Instance;
	}

	// A tap past the strike line sends the ball straight at that field point; true if a damage label showed.
	static bool Shoot(Vector3 w)
	{
		Do("tap", w);
		bool label = false;
		// 75 frames at 1/30 s is 2.5 s. The flag is OR-ed each frame because a label can vanish
		// before the loop ends.
		for (int i = 0; i < 75; i++)
		{
			Host.RunFrames(1, Dt);
			label |= Text("ScreenUI_Canvas/FieldUI/DamageLabel(Clone)") != null;
		}
		return label;
	}

	static void RunUntil(System.Func<bool> done, float seconds)
	{
		// done() is checked every 0.5 s of play, so a wait can overrun by up to half a second. At
		// the limit the loop just stops, and the caller asserts afterwards.
		for (float t = 0f; t < seconds && !done(); t += 0.5f)
			Host.RunSeconds(0.5f, Dt);
	}

	[Fact]
	public void StruckEnemiesDieLeaveTheListAndTheNextWaveStartsAndResumes()
	{
		StageManager sm = Start("GameScene");
		GameObject target = (GameObject)sm.enemyList[0];
		EnemyBase eb = target.GetComponent<EnemyBase>();
		Assert.Equal(2, sm.waveEnemyLeft);
		bool label = false;
		// Up to 10 shots; the loop stops once the destroyed target compares equal to null.
		for (int i = 0; i < 10 && target != null; i++)
			label |= Shoot(target.transform.position);
		Assert.True(label);
		// eb still refers to the destroyed component, so its final HP can be read.
		Assert.True(target == null && eb.HP <= 0f);
		Assert.DoesNotContain(target, sm.enemyList.Cast<GameObject>());
		Assert.Equal(1, sm.waveEnemyLeft);
		Assert.Equal(1, Game.instance.stagePlayData.stageEnemyCount["enemyRobot"]);
		// One kill scores that enemy's max HP.
		Assert.Equal((int)eb.HPMax, ScoreIndicator.Instance.getScore());
		Assert.Equal(Game.instance.stagePlayData.StageCoin.ToString(), Text("ScreenUI_Canvas/CoinHUD/Text"));
		Assert.True(Game.instance.stagePlayData.StageCoin > 0);

		// Shoots the last wave-1 enemy until waveCnt moves on; 3 more seconds let wave 2's three
		// enemies appear.
		for (int i = 0; i < 10 && sm.waveCnt == 1; i++)
			Shoot(((GameObject)sm.enemyList[0]).transform.position);
		Host.RunSeconds(3, Dt);
		Assert.Equal(2, sm.waveCnt);
		Assert.Equal(3, sm.enemyList.Count);
		Assert.Equal("02", Text("ScreenUI_Canvas/WaveIndicator/WaveCnt"));
		// Kept to compare with the HUD after the restart.
		int hp = PlayerCtrl.Instance.hp;
		Assert.Empty(Host.Errors);

		// The cleared wave saved the run: a restart resumes it at wave 2 with that HP and a fever gauge.
		Restart("GameScene");
		Assert.Equal(2, StageManager.Instance.waveCnt);
		Assert.Equal(hp + "/100", Text("ScreenUI_Canvas/PlayerHUD/HPText"));
		Assert.NotEqual("0%", Text("ScreenUI_Canvas/FeverHUD/Text"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BulletsWearThePlayerDownRevivedOnceThenTheRoundIsLost()
	{
		StageManager sm = Start("GameScene");
		// Twelve seconds of enemy fire with no shooting.
		Host.RunSeconds(12, Dt);
		Assert.True(PlayerCtrl.Instance.hp < 100);
		Assert.Equal(PlayerCtrl.Instance.hp + "/100", Text("ScreenUI_Canvas/PlayerHUD/HPText"));
		// Waits up to 120 s of play for the revive panel.
		RunUntil(() => On("ScreenUI_Canvas/Revive"), 120);
		Assert.Equal(0, PlayerCtrl.Instance.hp);
		Assert.False(On("ScreenUI_Canvas/Result/Lose"));
		// A downed cat has no ball on the field; a wave emptied meanwhile is cleared on Continue.
		Assert.Empty(PlayerCtrl.Instance.balls);
		// ToList copies the list, so dying enemies are not removed from the collection being
		// iterated.
		foreach (GameObject e in sm.enemyList.Cast<GameObject>().ToList())
			e.GetComponent<EnemyBase>().ForceToDie();
		Host.RunSeconds(2, Dt);
		Click("ScreenUI_Canvas/Revive/Continue", 2);
		// Continue restores full HP and uses up the only revive.
		Assert.Equal(100, PlayerCtrl.Instance.hp);
		Assert.False(sm.CanRevive());
		Host.RunSeconds(3, Dt);
		Assert.Equal(2, sm.waveCnt);
		Assert.NotEmpty(sm.enemyList);
		// A best wave above this one, so the second fall is a loss and not a new record.
		Game.instance.playerData.stageCleared[0] = 5;

		RunUntil(() => On("ScreenUI_Canvas/Result/Lose"), 120);
		Assert.True(On("ScreenUI_Canvas/Result/Lose"));
		Assert.False(On("ScreenUI_Canvas/Revive"));
		// Six seconds after the loss, a scene holding Canvas/Header has been loaded.
		Host.RunSeconds(6, Dt);
		Assert.NotNull(Host.Find("Canvas/Header"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ClearingTheStaffRollWinsAndSavesTheResult()
	{
		StageManager sm = Start("StaffRoll");
		int coin = Game.instance.playerData.coin;
		// The staff roll runs three waves here; each one is emptied with ForceToDie and given 4 s
		// to advance.
		for (int wave = 1; wave <= 3; wave++)
		{
			Assert.Equal(wave, sm.waveCnt);
			foreach (GameObject e in sm.enemyList.Cast<GameObject>().ToList())
				e.GetComponent<EnemyBase>().ForceToDie();
			Host.RunSeconds(4, Dt);
		}
		Assert.True(On("ScreenUI_Canvas/Result/Win"));
		Host.RunSeconds(6, Dt);
		Assert.NotNull(Host.Find("Canvas/Header"));
		Assert.Equal(StageAccessor.ENDLESS_STAGE_ID, Game.instance.ActiveStageId);
		Assert.Empty(Host.Errors);

		// A restart with no scene just rereads the save, which must record the finish and the
		// extra coins.
		PlayerData pd = Restart();
		Assert.True(pd.staffFinished);
		Assert.True(pd.coin > coin);
	}

	[Fact]
	public void ADroppedItemPickedUpByTheBallAppliesItsEffect()
	{
		StageManager sm = Start("GameScene");
		DropItemManager.instance.dropRate = 100;
		DropItemManager.instance.itemPrefabs = new[] { Prefabs.Get("Prefabs/item/DISp") };
		GameObject e = (GameObject)sm.enemyList[0];
		Vector3 pos = e.transform.position;
		e.GetComponent<EnemyBase>().ForceToDie();
		// One frame lets the certain drop spawn at the death position.
		Host.RunFrames(1, Dt);
		Assert.NotNull(GameObject.Find("DISp(Clone)"));
		float sp = PlayerCtrl.Instance.sp;
		// Shooting at the death position sends the ball through the item; its SP gain must be at
		// least 50.
		Shoot(pos);
		Assert.True(PlayerCtrl.Instance.sp >= sp + 50f);
		Host.RunSeconds(2, Dt);
		Assert.Null(GameObject.Find("DISp(Clone)"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBossBumperPhaseEndsWhenItsBumpersDieThenItsWeakPointIsOpen()
	{
		// The ninja ball: its own hit code needs the enemy colliders to be capsules.
		StageManager sm = Start("GameScene", 10, 3);
		EnemyBossUFO1 boss = ((GameObject)sm.enemyList[0]).GetComponent<EnemyBossUFO1>();
		Vector3 cover = Host.Find("enemyBossUFO1/model/ufoBoss:ufoBoss/ufoBoss:cover/Marker").transform.position;
		// During the bumper phase the cover takes no damage.
		Shoot(cover);
		Assert.Equal(boss.HPMax, boss.HP);
		EnemySimpleObject1[] bumpers = sm.enemyList.Cast<GameObject>().Select(o => o.GetComponent<EnemySimpleObject1>()).Where(b => b != null).ToArray();
		Assert.Equal(4, bumpers.Length);
		foreach (EnemySimpleObject1 b in bumpers)
			b.TakeDamage(boss.bumperHP, false, b.transform.position, b.transform.position, false);
		Assert.Equal(0f, boss.ringRotateSpeed);
		Host.RunSeconds(3, Dt);
		Assert.False(Host.Find("enemyBossUFO1/model/ufoBoss:ufoBoss/ufoBoss:aOnlyGrp").activeSelf);
		// Four little UFOs replace the bumpers, so the list holds the boss plus four.
		Assert.Equal(4, sm.enemyList.Cast<GameObject>().Count(o => o.name == "enemyLittleUFORank30"));
		Assert.Equal(5, sm.enemyList.Count);

		// Up to five shots at the now open weak point, stopping at the first damage.
		for (int i = 0; i < 5 && boss.HP == boss.HPMax; i++)
			Shoot(cover);
		Assert.True(boss.HP < boss.HPMax);
		boss.TakeDamage(boss.HP, false, cover, cover, true);
		// After the boss dies, 14 s bring wave 11 and the wave bonus popup.
		Host.RunSeconds(14, Dt);
		Assert.Equal(11, sm.waveCnt);
		Assert.True(On("ScreenUI_Canvas/WaveBonus/Ok"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheTankSkillIsRefusedForThreeSecondsAfterItWasUsed()
	{
		StageManager sm = Start("GameScene", 5);
		EnemyBattleArmor tank = ((GameObject)sm.enemyList[0]).GetComponent<EnemyBattleArmor>();
		// Disabled so that only the test triggers the skill.
		tank.GetComponent<EnemyAIBase>().enabled = false;
		Animator a = tank.GetComponentInChildren<Animator>();
		// Calls Skill, runs one frame, and reports whether the animator has entered the Skill
		// state.
		System.Func<bool> skill = () =>
		{
			tank.Skill();
			Host.RunFrames(1, Dt);
			return a.GetCurrentAnimatorStateInfo(0).IsName("Skill");
		};
		Host.RunSeconds(tank.SKILL_COOL_DOWN, Dt);
		Assert.True(skill());
		Host.RunSeconds(1.5f, Dt);
		// Only 1.5 s after a use, the skill is refused; at 3 s it is accepted again.
		Assert.False(skill());
		Host.RunSeconds(1.5f, Dt);
		Assert.True(skill());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLastBossReleasesDronesAndEachDroneHitOnceStopsItsShareOfTheBeamCharge()
	{
		StageManager sm = Start("GameScene", 30);
		EnemyBossUFO boss = ((GameObject)sm.enemyList[0]).GetComponent<EnemyBossUFO>();
		// Killing every bumper and then the boss core leads, after 2 s, to four charging drones.
		foreach (EnemySimpleObject b in sm.enemyList.Cast<GameObject>().Select(o => o.GetComponent<EnemySimpleObject>()).Where(b => b != null).ToArray())
			b.TakeDamage(boss.bumperHP, false, b.transform.position, b.transform.position, false);
		Host.RunSeconds(3, Dt);
		Vector3 cover = Host.Find("enemyBossUFO/model/ufoBoss:ufoBoss/ufoBoss:cover/Marker").transform.position;
		boss.TakeDamage(boss.HP, false, cover, cover, true);
		Host.RunSeconds(2, Dt);
		EnemyBossFunnel[] drones = sm.enemyList.Cast<GameObject>().Select(o => o.GetComponent<EnemyBossFunnel>()).Where(f => f != null).ToArray();
		Assert.Equal(4, drones.Length);
		Assert.Equal(4, boss.activeFunnelNum);
		// Two skill hits on one drone before it leaves its charge state count once.
		Vector3 at = drones[0].transform.position;
		// Both hits use the last three arguments set to true, which this test treats as skill
		// hits.
		drones[0].TakeDamage(10f, false, at, at, false, true, true);
		drones[0].TakeDamage(10f, false, at, at, false, true, true);
		Assert.Equal(3, boss.activeFunnelNum);
		foreach (EnemyBossFunnel f in drones.Skip(1))
			f.TakeDamage(10f, false, at, at, false, true, true);
		// Once every drone is stopped, the counter is expected to read -1, not 0.
		Assert.Equal(-1, boss.activeFunnelNum);
		// After the cooldown the drones charge again, and a hit counts again.
		Host.RunSeconds(boss.coolDownTimeMax + 1f, Dt);
		Assert.Equal(4, boss.activeFunnelNum);
		drones[0].TakeDamage(10f, false, at, at, false, true, true);
		Assert.Equal(3, boss.activeFunnelNum);
		Assert.Empty(Host.Errors);
	}
}
