using UnityEngine;

/// <summary>
/// The cat's controller on the main character prefabs (PlayerCtrl leaves LaunchSkill empty): when
/// the SP gauge fills, the current ball shows its skill charge; a tap on the white ground while
/// the ball is away (MainGameCtrl) then spends the full gauge on the ball's skill.
/// </summary>
public class WhiteCatCtrl : PlayerCtrl
{
	float FullSp
	{
		get { return FieldUIManager.Instance.PlayerIndicator.spSkillLevelValue[3 - 1]; }
	}

	public override void AddSp(float addValue)
	{
		float before = sp;
		base.AddSp(addValue);
		BallCtrl ball = getCurrentBall();
		if (before < FullSp && sp >= FullSp && ball != null)
		{
			ball.ballFX.SkillReady();
			SkillChargeAnimation();
		}
	}

	public override void LaunchSkill()
	{
		BallCtrl ball = getCurrentBall();
		if (ball == null || IsInSkilling() || sp < FullSp)
		{
			return;
		}
		ball.transform.Find("VFX_SkillCharge").gameObject.SetActive(false);
		SkillReleaseAnimation();
		AddSp(-sp);
		ball.LaunchSkill();
	}
}
