/*
 * Tints the attached SpriteRenderer toward feverColor when fever starts and back to white when it
 * ends, each as a half-second fade driven by a coroutine. Only one fade runs at a time, because
 * starting a fade stops the one in progress, which is tracked in fadeCoroutine. Each fade starts
 * from its fixed start colour, so an interrupted fade jumps rather than continuing from the
 * current tint.
 */
using UnityEngine;
using System.Collections;

public class FeverAdjustment : MonoBehaviour
{
	public Color feverColor; 
	private SpriteRenderer sprite;
	private bool tweening = false;
	
	private Coroutine fadeCoroutine;
	private Color deltaColor;
	private float fadeTime = 0.5f;
	private float fadeRealTime;

	void Awake()
	{
		this.sprite = GetComponent<SpriteRenderer>();
		
		EventManager.onFeverStart += onFeverStart;
		EventManager.onFeverEnd += onFeverEnd;
	}

	void OnDestroy()
	{
		EventManager.onFeverStart -= onFeverStart;
		EventManager.onFeverEnd -= onFeverEnd;
	}

	void onFeverStart()
	{
		if (this.sprite)
		{
			if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
			fadeCoroutine = StartCoroutine(onFeverStartCoroutine());
		}
	}

	IEnumerator onFeverStartCoroutine()
	{
		// Uses unscaled real time, so the fade still takes fadeTime seconds when Time.timeScale
		// changes.
		fadeRealTime = Time.realtimeSinceStartup;
		// Lerp clamps its factor at 1, so after 0.5 s the colour equals feverColor and the
		// red-channel test ends the loop.
		while (this.sprite.color.r > this.feverColor.r)
		{
			this.sprite.color = Color.Lerp(Color.white, feverColor, (Time.realtimeSinceStartup - fadeRealTime) / fadeTime);
			
			yield return null;
		}
		fadeCoroutine = null;
	}

	void onFeverEnd()
	{
		if (this.sprite)
		{
			if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
			fadeCoroutine = StartCoroutine(onFeverEndCoroutine());
		}
	}

	IEnumerator onFeverEndCoroutine()
	{
		fadeRealTime = Time.realtimeSinceStartup;
		while (this.sprite.color.r < 1)
		{
			this.sprite.color = Color.Lerp(this.feverColor, Color.white, (Time.realtimeSinceStartup - fadeRealTime) / fadeTime);
			
			yield return null;
		}
		fadeCoroutine = null;
	}
}
