/*
 * Receives animation events on the player object: two play sound effects, and one starts
 * PlayerCtrl's InitCoroutine on this component.
 */
using UnityEngine;

public class PlayerAnimationEventReceiver : MonoBehaviour {
	void Start () {
		 
	}

	void DoorOpen(){
		AudioManager.Instance.PlaySfx ("door_open", 0.8f);
	}
	void HitBall(float volume){
		AudioManager.Instance.PlaySfx("se_ballHitWall1", volume);
	}
		
	void BallAnimationStart(){
		StartCoroutine (PlayerCtrl.Instance.InitCoroutine());
	}

}
