/*
 * Throttles a long press into repeated decreases of the queued powerup soul count, refreshing the
 * powerup UI after each. The longer the press, the faster it repeats.
 */
using UnityEngine;

public class MinusButtonScript : LongPressEventTrigger {
	private float lastTime = 0;
	
	public override void handleLongPress(float duration){
		// Gap between steps is 0.3 by default, 0.1 once duration passes 1, and 0.01 once it passes
		// 3, measured against Time.time in seconds.
		float interval = 0.3f;
		
		if (duration > 3.0f) {
			interval = 0.01f;
		}
		else if (duration > 1.0f) {
			interval = 0.1f;
		}
		
		if (Time.time - lastTime > interval) {
			Game.instance.powerupCtrl.DecreasePowerupSoul ();
			
			PowerupUIManager.instance.RefreshUI ();
			lastTime = Time.time;
		}		
		
		
	}
}
