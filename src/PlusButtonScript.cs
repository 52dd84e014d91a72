/*
 * Throttles a long press into repeated one-step plus requests to PowerupUIManager, using the same
 * duration tiers as the minus button.
 */
using UnityEngine;

public class PlusButtonScript : LongPressEventTrigger {	
	
	private float lastTime = 0;
	
	public override void handleLongPress(float duration){
		int step = 1;
		float interval = 0.3f;
		
		if (duration > 3.0f) {
			interval = 0.01f;
		}
		else if (duration > 1.0f) {
			interval = 0.1f;
		}
		
		// lastTime starts at 0, so the first step fires as soon as Time.time exceeds the interval.
		if (Time.time - lastTime > interval) {
			PowerupUIManager.instance.OnPlusButtonPressed(step);
			lastTime = Time.time;
		}		
	}
}
