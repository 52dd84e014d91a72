/*
 * Forwards named animation triggers for a ball-upgrade sequence to the Animator cached in Start.
 * No trigger method should be called before Start has run.
 */
using UnityEngine;

public class BallUpgradeAnimationControl : MonoBehaviour {

	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();
	}

	public void Upgrade(){
		animator.SetTrigger ("Trigger_Ball_Upgrade");
	}

	public void UpgradeFinished(){
		animator.SetTrigger ("Trigger_Ball_Stay");
	}

	public void NewBallComeOut(){
		animator.SetTrigger ("Trigger_NewBall");
	}

	public void LevelUp(){
		animator.SetTrigger ("Trigger_LevelUp");
	}

	public void UpgradeNoLevelUp(){
		animator.SetTrigger ("Trigger_UpgradeEnd");
	}
}
