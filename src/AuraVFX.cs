using UnityEngine;

public class AuraVFX : MonoBehaviour {

	private float currentAlpha;
	private SpriteRenderer sprite;
	private Color spriteColor;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<SpriteRenderer>();
		spriteColor = sprite.color;
	}
	
	// Update is called once per frame
	void Update () {
		currentAlpha = Mathf.Sin(Time.time*8);
		spriteColor = sprite.color;
		// Alpha pulses between 0.1375 and 0.2625, one cycle about every 0.785 seconds.
		spriteColor.a = (currentAlpha/16)+0.2f;
		sprite.color = spriteColor;
	}
}
