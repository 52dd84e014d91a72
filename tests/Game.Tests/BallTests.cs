/*
 * Tests the ball in battle: swipes and taps that strike it, wall bounces inside the field bounds,
 * the blink effect, and each ball kind's skill at full SP. Each test starts GameScene through
 * Battle, which puts the chosen ball and its exp in the save and marks every tutorial done. Input
 * is driven with Do, then the test checks the ball's velocity and position and the scene objects,
 * and ends by asserting that no errors were logged.
 */
using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using static TestHost;

public class BallTests
{
	// A battle after its ready phase, ballId first with that ball exp; every tutorial done (they lock a new player's input).
	static PlayerCtrl Battle(int ballId = 0, int exp = 0)
	{
		Open("GameScene", tutorialsDone: true, edit: p =>
		{
			p.firstBallId = ballId;
			p.ball[ballId] = new BallData(exp, 0);
		});
		return PlayerCtrl.Instance;
	}

	[Fact]
	public void SwipeFromBehindTheLineToPastItSendsTheBallForward()
	{
		BallCtrl ball = Battle().getCurrentBall();
		// A fresh battle leaves the ball at rest until it is struck.
		Assert.Equal(Vector3.zero, ball.ballVelocity);

		Do("swipe 320 241 330 450");

		// The swipe runs from y 241 to y 450 with only 10 px sideways, so the launch must be
		// almost straight along +z (its z part over 99% of the speed) at 1.1 times the base speed
		// of ball kind 0.
		Assert.True(ball.ballVelocity.z > 0.99f * ball.ballVelocity.magnitude);
		Assert.Equal(Config.spdOfBall[0, 0] * 1.1f, ball.ballVelocity.magnitude, 2);
		float z = ball.tr.position.z;
		Host.RunSeconds(0.3f);
		// In 0.3 s the ball must cover more than 25 units of z, and the rally counter must read 1.
		Assert.True(ball.tr.position.z > z + 25f);
		Assert.Equal("1", Text("ScreenUI_Canvas/RallyHUD/Text"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AWallBounceKeepsTheBallInsideTheBounds()
	{
		BallCtrl ball = Battle().getCurrentBall();
		// The swipe goes 100 px right and 159 px up, which sends the ball at a slant toward the +x
		// wall.
		Do("swipe 320 241 420 400");
		Rect bounds = MainGameCtrl.instance.bounding;
		bool atWall = false;
		for (int i = 0; i < 60; i++)
		{
			Host.RunFrames(1);
			Vector3 at = ball.tr.position;
			Assert.True(at.x > bounds.xMin && at.x < bounds.xMax && at.z > bounds.yMin && at.z < bounds.yMax);
			// The ball counts as at the wall once x is within 4 units of the right bound; after 60
			// frames it must be moving back toward -x.
			atWall |= at.x > bounds.xMax - 4f;
		}
		Assert.True(atWall);
		Assert.True(ball.ballVelocity.x < 0f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TapPastTheLineStrikesTheHomeBallThenInputIsLockedForASecond()
	{
		BallCtrl ball = Battle().getCurrentBall();
		Do("tap", new Vector3(25f, 0f, 20f));
		// The tap is at (25, 0, 20) and the expected heading is (25, 0, 66), so the test places
		// the home ball at x 0, z -46.
		Vector3 toTap = new Vector3(25f, 0f, 66f).normalized;
		Assert.True(Vector3.Dot(toTap, ball.ballVelocity.normalized) > 0.999f);
		Assert.Equal(Config.spdOfBall[0, 0] * 1.1f, ball.ballVelocity.magnitude, 2);

		// A second tap on the other side, with no frame run in between, must not change anything:
		// the ball is still behind z -30 and on the same heading. Swiping is allowed again only
		// after 1 s.
		Do("tap", new Vector3(-25f, 0f, 20f));
		Assert.True(ball.tr.position.z < -30f);
		Assert.True(Vector3.Dot(toTap, ball.ballVelocity.normalized) > 0.999f);
		Host.RunSeconds(1f);
		Assert.True(MainGameCtrl.instance.canSwipe);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ABlinkingBallIsShownAgainWhenTheBlinkEnds()
	{
		BallCtrl ball = Battle().getCurrentBall();
		Renderer r = ball.tr.Find("ball").GetComponent<MeshRenderer>();
		// Over 45 frames the mesh must be hidden at least once and shown again at the end.
		ball.ballFX.BeginBlink();
		bool hidden = false;
		for (int i = 0; i < 45; i++)
		{
			Host.RunFrames(1, Dt);
			hidden |= !r.enabled;
		}
		Assert.True(hidden);
		Assert.True(r.enabled);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1, 0)]
	[InlineData(2, 30)]
	[InlineData(3, 0)]
	[InlineData(4, 0)]
	[InlineData(5, 0)]
	public void FullSpAndATapOnTheWhiteGroundLaunchEachBallKindsSkill(int id, int exp)
	{
		PlayerCtrl p = Battle(id, exp);
		EnemyBase[] enemies = StageManager.Instance.enemyList.Cast<GameObject>().Select(g => g.GetComponent<EnemyBase>()).ToArray();
		// Tapping the first enemy sends the ball out, and 0.3 s later it must be past z -30 before
		// the skill is tried.
		Do("tap", enemies[0].transform.position);
		Host.RunSeconds(0.3f);
		BallCtrl ball = p.getCurrentBall();
		Assert.True(ball.tr.position.z > -30f);
		// 300 SP fills the gauge, and an enemy bullet is spawned for case 5, which expects the
		// bullet list to be empty.
		p.AddSp(300f);
		enemies[1].GenerateAttackBullet(0);

		// A tap low on the 1136-px-high screen launches the skill and must spend all SP.
		Do("tap 320 150");

		Assert.Equal(0f, p.sp);
		Vector3 at = ball.tr.position;
		switch (id)
		{
			case 1:
				// Kind 1: within 0.5 s every enemy still alive has lost HP.
				Host.RunSeconds(0.5f);
				Assert.All(enemies, e => Assert.True(!e || e.HP < e.HPMax));
				break;
			case 2:
				// Kind 2: for 420 frames no damaged enemy may be in its AttackCharge01 state, and
				// at the end at least one enemy is hurt or gone.
				for (int i = 0; i < 420; i++)
				{
					Host.RunFrames(1);
					Assert.DoesNotContain(enemies, e => e && e.HP < e.HPMax && e.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("AttackCharge01"));
				}
				Assert.Contains(enemies, e => !e || e.HP < e.HPMax);
				break;
			case 3:
				// Kind 3: a clone ball joins as the second ball and the special wall goes up; 5.5
				// s later both are gone.
				Host.RunFrames(2);
				Assert.IsType<CloneBallCtrl>(p.balls[1]);
				Assert.True(Host.Find("Field/BattingZone/SpecialWall").activeSelf);
				Host.RunSeconds(5.5f);
				Assert.Single(p.balls);
				Assert.False(Host.Find("Field/BattingZone/SpecialWall").activeSelf);
				break;
			case 4:
				// Kind 4: the ball model grows to scale 3 and plays its fight state, and is back
				// at 1.5 after 10.5 s.
				Assert.Equal(3f, ball.tr.Find("ball").localScale.x, 3);
				Assert.True(ball.tr.Find("ball/ball").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("fight"));
				Host.RunSeconds(10.5f);
				Assert.Equal(1.5f, ball.tr.Find("ball").localScale.x, 3);
				break;
			case 5:
				// Kind 5: the bullet is cleared, and the ball holds still for 0.3 s before it
				// moves again.
				Assert.Empty(StageManager.Instance.bulletList);
				Host.RunSeconds(0.3f);
				Assert.Equal(at, ball.tr.position);
				Host.RunSeconds(0.5f);
				Assert.NotEqual(at, ball.tr.position);
				break;
		}
		Assert.Empty(Host.Errors);
	}
}
