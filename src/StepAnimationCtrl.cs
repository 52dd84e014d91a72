/*
 * Drives a tap-through comic cutscene in which a private state field records which step a tap may
 * trigger, and Update acts on mouse-button release according to that state. Public
 * end-of-animation methods, iTween oncomplete callbacks and short coroutines move the state
 * forward and show the touches prompt. Each tap handler resets the state to IDLE and hides the
 * prompt, so one tap starts one step. The object slides by screen widths between panels, and the
 * last taps zoom out and request StageSelectScene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StepAnimationCtrl : MonoBehaviour {
	private enum CutState
	{
		IDLE,
		READY_TO_CHANGE_BACK_CAT,
		READY_TO_SHOW_BACK_CAT_DIALOG,
		READY_TO_SHOW_WHITE_CAT_DIALOG,
		READY_TO_GO_STEP_2,
		
		READY_TO_START_WAVE_ANIM,
		READY_TO_GO_STEP_3,
		
		READY_TO_SHOW_CAT_DIALOG_INSTEP3,
		SHOWING_CAT_DIALOG_INSTEP3,
		
		READY_TO_GO_STEP_4,
		
		READY_TO_ZOOMOUT,
		READY_TO_CHANGESCENE
	}
	/// <summary>
	/// States without a case in Update's switch, and READY_TO_SHOW_CAT_DIALOG_INSTEP3, ignore taps
	/// until something sets a new state.
	/// </summary>
	private CutState _state = CutState.IDLE;
	public Animator mainAnimator;
	public Animator catAnimator;
	public Image imgBlackCat1, imgBlackCat2;
	public Image imgCatInStep3;
	public Image imgBlackCatDialogInStep3;
	public Image imgWhiteCatDialogInStep3;
	/// <summary>
	/// Extra vertical travel for the step-3 move, set in Start by comparing the screen's aspect
	/// with a 320x568 panel.
	/// </summary>
	private float offsetY;
	private Transform touches;
	/// <summary>
	/// Duration in seconds of each panel slide made with iTween.
	/// </summary>
	private float _lastingTime = 0.3f;
	
	// Use this for initialization
	void Start () {
		AudioManager.Instance.PreloadBgm("bgm_comic_lite");
		AudioManager.Instance.PlayBgm("bgm_comic_lite", true, -1.0f, 0.0f, true);
		
		this.mainAnimator.SetTrigger("bgFadeIn");
		this.catAnimator.SetBool("animWhiteCat", true);
		float panelAspect = 320.0f/568;//320x568
		float screenAspect = (float)Screen.width/Screen.height;
		// For a 3:4 screen, (0.75 - 0.5634) * 1136 gives about 212, and a screen matching 320:568
		// gives 0.
		this.offsetY = (screenAspect-panelAspect)*1136;
		
		// Prompt object shown whenever a tap is awaited; OnZoomOut needs it to have at least five
		// children.
		this.touches = this.transform.FindChild("touches");
	}

	// Update is called once per frame
	void Update () {
		
		if(Input.GetMouseButtonUp(0))
		{
			switch(this._state)
			{
				case CutState.READY_TO_CHANGE_BACK_CAT:
					this.mainAnimator.SetTrigger("fireOn");
					this.imgBlackCat1.GetComponent<Animator>().enabled = false;
					this.imgBlackCat1.transform.GetChild(0).gameObject.SetActive(false);
					this.imgBlackCat1.transform.GetChild(1).gameObject.SetActive(false); 
					this.imgBlackCat2.gameObject.SetActive(true);
					// Returning to IDLE and hiding the prompt makes further taps do nothing until
					// an end-of-animation method sets the next state.
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
				case CutState.READY_TO_GO_STEP_2:
					this.MoveToStep2();
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
				case CutState.READY_TO_START_WAVE_ANIM:
					this.mainAnimator.SetTrigger("startWaveAnim");
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
				case CutState.READY_TO_GO_STEP_3:
					this.MoveToStep3();
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
				case CutState.READY_TO_SHOW_CAT_DIALOG_INSTEP3:
					// The tap is ignored here, and the state moves on only when
					// CatDialogAnimationInStep3End is called.
					break;
					
				case CutState.READY_TO_GO_STEP_4:
					this.MoveToStep4();
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
					
				case CutState.READY_TO_ZOOMOUT:
					// iTween calls OnZoomOut on this object after the one-second shrink to half
					// size.
					iTween.ScaleTo(this.gameObject, iTween.Hash(
							   "x",0.5f, "y", 0.5f,
							   "time", 1.0f, 
							   "easetype", iTween.EaseType.easeInBack,
							   "oncomplete", "OnZoomOut"
						   ));
					this.mainAnimator.SetTrigger("FinalLoop");
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
				case CutState.READY_TO_CHANGESCENE:
					AudioManager.Instance.StopBgm();
					AudioManager.Instance.StopSpecialBgm();
                    // Records the footer tab to open before the stage-select scene is requested.
                    Game.instance.stagePlayData.nextTag = FooterScript.CurrentTag.HOME;
					SceneManager.Instance.ChangeScene("StageSelectScene");
					this._state = CutState.IDLE;
					this.touches.gameObject.SetActive(false);
					break;
				default:
					break;
					
			
			}

		}
	}
	public void FadeInEnd()
	{
		this._state = CutState.READY_TO_CHANGE_BACK_CAT;
	}

	public void FireOnEnd()
	{
		this._state = CutState.READY_TO_SHOW_BACK_CAT_DIALOG;
		// The path lookup needs 1-step/whitecat to exist with at least three children.
		Transform whiteCat = this.transform.FindChild("1-step").FindChild("whitecat");
		whiteCat.GetComponent<Animator>().StopPlayback();
		whiteCat.GetChild(1).gameObject.SetActive(true);
		whiteCat.GetChild(2).gameObject.SetActive(false);
		
		// After a 0.5 s wait the coroutine sets IDLE, so READY_TO_SHOW_BACK_CAT_DIALOG lasts only
		// that half second.
		StartCoroutine(DialogComeOut());
	}
	
	private IEnumerator DialogComeOut()
	{
		yield return new WaitForSeconds(0.5f);
		this.mainAnimator.SetTrigger("blackCatDialogOn");
		this.catAnimator.SetBool("animWhiteCat", false);
		this.touches.gameObject.SetActive(false);
		this._state = CutState.IDLE;
	}

	public void BlackAnimationEnd()
	{
	}
	
	public void WhiteAnimationEnd()
	{
		this._state = CutState.READY_TO_GO_STEP_2;
		this.touches.gameObject.SetActive(true);
	}


	public void ReadyGotoStep3()
    {
    	this._state = CutState.READY_TO_GO_STEP_3;
		this.touches.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Fires a main Animator trigger after waitTime seconds without blocking the caller.
    /// </summary>
    IEnumerator StartTrigger(string triggerName, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		this.mainAnimator.SetTrigger(triggerName);
	}
	
	public void CatMoveUpAnimationEnd()
	{
		this._state = CutState.READY_TO_SHOW_CAT_DIALOG_INSTEP3;
		this.touches.gameObject.SetActive(true);
	}

	public void CatDialogAnimationInStep3End()
	{
		this._state = CutState.READY_TO_GO_STEP_4;
		this.touches.gameObject.SetActive(true);
	}
	
	// 1st Step
	public void MoveToStep2()
	{
		// Slides left by one screen width, after which iTween calls OnMovedStep2 to enable the tap
		// for the wave animation.
		iTween.MoveTo(this.gameObject, iTween.Hash(
					  "x", this.transform.position.x - Screen.width,
			 		  "time",_lastingTime,
			 		  "easetype", iTween.EaseType.easeOutBack,
			 		  "oncomplete", "OnMovedStep2"));
	}
	
	// 2nd Step
	private void OnMovedStep2()
	{
		this._state = CutState.READY_TO_START_WAVE_ANIM;
		this.touches.gameObject.SetActive(true);
	}
	
	public void MoveToStep3()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash(
					  "x", this.transform.position.x + Screen.width,
					  "y", this.transform.position.y + Screen.height + offsetY,
			 		  "time",_lastingTime,
			 		  "easetype", iTween.EaseType.easeOutBack,
			 		  "oncomplete", "OnMovedStep3"));
		
		// Fires 0.5 s after the move starts, by which time the 0.3 s slide has finished.
		StartCoroutine(StartTrigger("startCatDialogAnim", 0.5f));
	}

	
	private void OnMovedStep3()
	{
		float toX = 47.0f;
	 	float toY = -619.0f;
	 	
	 	
		// Slow 40-second drift and shrink of the cat image in local coordinates, running alongside
		// the taps that follow.
		iTween.MoveTo(this.imgCatInStep3.gameObject, iTween.Hash(
					  "x", toX,
					  "y", toY,
					  "islocal", true,
					  "time", 40f));
   		
   		iTween.ScaleTo(this.imgCatInStep3.gameObject, iTween.Hash(
					  "x", 0.8f,
					  "y", 0.8f,
					  "islocal", true,
					  "time", 40f));
					  
		// The state set by this wait still ignores taps, and READY_TO_GO_STEP_4 comes only from
		// CatDialogAnimationInStep3End.
		StartCoroutine(WaitForReadyGotoCatDialogAnimation(1.0f));
					  
	}
	
	private IEnumerator WaitForReadyGotoCatDialogAnimation(float time)
	{
		yield return new WaitForSeconds(time);
		this._state = CutState.READY_TO_SHOW_CAT_DIALOG_INSTEP3;
	}
	
	public void MoveToStep4()
	{
		iTween.MoveTo(this.gameObject, iTween.Hash(
					  "x", this.transform.position.x - Screen.width,
			 		  "time",_lastingTime,
			 		  "easetype", iTween.EaseType.easeInBack,
			 		  "oncomplete", "OnMovedStep4"));
		
	}
	
	private void OnMovedStep4()
	{
		this.mainAnimator.SetTrigger("BlackCatRaise");
		
		// The zoom-out tap becomes available one second after the BlackCatRaise trigger.
		StartCoroutine(WaitForZoomOut(1.0f));
	}
	
	private IEnumerator WaitForZoomOut(float time)
	{
		yield return new WaitForSeconds(time);
		this._state = CutState.READY_TO_ZOOMOUT;
		this.touches.gameObject.SetActive(true);
	}
	
	private void OnZoomOut()
	{
		this._state = CutState.READY_TO_CHANGESCENE;
		this.touches.gameObject.SetActive(true);
		// Hides the first four prompt children and shows the fifth, the only one left visible for
		// the final scene-change tap.
		this.touches.GetChild(0).gameObject.SetActive(false);
		this.touches.GetChild(1).gameObject.SetActive(false);
		this.touches.GetChild(2).gameObject.SetActive(false);
		this.touches.GetChild(3).gameObject.SetActive(false);
		this.touches.GetChild(4).gameObject.SetActive(true);
	}
}
