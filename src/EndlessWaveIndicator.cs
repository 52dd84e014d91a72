/*
 * Shows endless-mode wave progress: the wave number, a red fill for the share of enemies left, and
 * an icon that slides along as the wave is cleared. UpdateUI reads the counts from the stage
 * manager and starts a tween from the last shown share to the new one. The tween's update callback
 * moves the fill and the icon and stores the shown value, so the next tween starts from it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EndlessWaveIndicator : MonoBehaviour {

	static float XMIN = -41;
	static float XMAX = 173;

	private Transform tr;
	private Text waveCntText;
	private Image red;
	private RectTransform iconTr;
	private Animator animator;

	private bool tweening = false;
	private float prePer = 1;
	private float currentPer = 1;

	private static EndlessWaveIndicator _instance;
	public static EndlessWaveIndicator Instance
	{
		get
		{
			return _instance;
		}
	}
	
	#region AWAKE & SCENE OPEN
	
	void Awake ()
	{
		_instance = this;
		
		tr = this.transform;
		waveCntText = tr.FindChild("WaveCnt").GetComponent<Text>();
		red = tr.FindChild("Red").GetComponent<Image>();
		iconTr = tr.FindChild("Icon").GetComponent<RectTransform>();
		animator = iconTr.GetComponent<Animator>();
	}

	void Start()
	{
		UpdateUI();
	}
	
	#endregion

	public void UpdateUI()
	{
		int waveTotalEnemyCount = StageManager.Instance.waveTotalEnemyCount;
		int waveEnemyLeft = StageManager.Instance.waveEnemyLeft;

		// Skips inconsistent counts and an empty wave, which would divide by zero.
		if(waveEnemyLeft > waveTotalEnemyCount || waveTotalEnemyCount == 0)
			return;

		float per = (float)waveEnemyLeft / waveTotalEnemyCount;
		
		// Pads the wave number to two digits, or to three from wave 100 on.
		if(StageManager.Instance.waveCnt < 100)
		{
			waveCntText.text = Common.CovertIntToString(StageManager.Instance.waveCnt, 2);
		}
		else
		{
			waveCntText.text = Common.CovertIntToString(StageManager.Instance.waveCnt, 3);
		}

		if(animator.gameObject.activeSelf)
		{
			currentPer = per;
			if(currentPer < prePer)
			{
				animator.SetTrigger("MoveTrigger");
				StartCoroutine(PercentageChangeCoroutine());
			}
			
			// A full bar right after an empty one marks a new wave; the refill starts 1.5 s after
			// the clear trigger.
			if(currentPer == 1 && prePer == 0)
			{
				animator.SetTrigger("ClearTrigger");
				StartCoroutine(PercentageChangeCoroutine(1.5f));
			}
		}
	}

	protected virtual IEnumerator PercentageChangeCoroutine(float delay = 0)
	{
		yield return new WaitForSeconds(delay);

		if(tweening)
		{
			iTween.Stop(this.gameObject);
			tweening = false;
			yield return null;
		}
		
		Hashtable tweenHash = new Hashtable();
		tweenHash.Add("name", "percentageTween");
		tweenHash.Add("from", prePer);
		tweenHash.Add("to", currentPer);
		tweenHash.Add("easeType", iTween.EaseType.easeOutCirc);
		tweenHash.Add("time", 0.5f);
		tweenHash.Add("onupdatetarget", this.gameObject);
		tweenHash.Add("oncompletetarget", this.gameObject);
		tweenHash.Add("onupdate", "PercentageTweenUpdate");
		tweenHash.Add("oncomplete", "PercentageTweenComplete");
		tweening = true;
		
		iTween.ValueTo(this.gameObject, tweenHash);
	}
	
	protected void PercentageTweenUpdate(float per)
	{
		// Kept every frame so that a tween cut short restarts from where the bar stands.
		prePer = per;

		red.fillAmount = per;
		
		// Share 1 puts the icon at XMIN and 0 puts it at XMAX; 0.5 gives -41 + 214 * 0.5 = 66.
		float pos = XMIN + (XMAX - XMIN) * (1 - per);

		iconTr.anchoredPosition = new Vector2(pos, iconTr.anchoredPosition.y);
	}
	
	protected void PercentageTweenComplete()
	{
		tweening = false;
	}
}
