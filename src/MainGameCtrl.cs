/*
 * Runs one battle scene: it spawns the chosen cat, drives a per-frame state machine on _state, and
 * turns touch input into ball redirects, dashes and skills. Start computes the play bounds and
 * launches InitCoroutine, which after a delay schedules START; Update then settles in READY or
 * PLAYING. The OVER, TIME_OUT, WIN and NEW_WIN branches drop to IDLE at once and hand the result
 * to StageManager two seconds later. The three Gesture handlers share startPoint, preStartPoint,
 * directMode, swipeTimeLeft and _canSwipe: touch down opens a swipe or a direct tap, drag steers
 * the ball, and release fires the hit and locks swiping for a second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainGameCtrl : MonoBehaviour {
	public enum GAME_STATE {
		IDLE,
		READY,
		RESTART,
		START,
		PLAYING,
		MISS,
		OVER,
		WIN,
		RESETBALL,
		PAUSE,
		NEW_WIN,
		TIME_OUT,
	}

	/// <summary>
	/// Set in Awake and not cleared in this class, so instance returns the most recently woken
	/// MainGameCtrl.
	/// </summary>
	private static MainGameCtrl _instance = null;
	public GAME_STATE _state = GAME_STATE.IDLE;

	public GAME_STATE state {
		get { return _state; }
		set { _state = value; }
	}

	public Camera mainCamera;

	public Transform tranReference;
	public Transform tranRightWall;
	public Transform tranBackWall;
	public Transform tranAvailableRegion;
	public Transform transStartPos;
	public Transform transOutOfBoundPos;

	public Transform transEnemyRegionTopPos;
	public Transform transEnemyRegionBottomPos;

	/// <summary>
	/// Example: a right wall at x=50, z=0 with z scale 200 gives x=-50, y=100, width 100, height
	/// 200, so the rect is centred on x=0.
	/// </summary>
	private Rect _bounding;
	public Rect bounding {
		get { return _bounding; }
	}

	public float whiteGroundWidth;
	public float whiteGroundHeight;

	private bool _canSwipe = false;
	public bool isSwiping = false;
	private Vector2 startPoint;
	private Vector2 preStartPoint;

	/// <summary>
	/// Touch down sets 3600 seconds; each drag frame subtracts deltaTime, and on reaching 0 the
	/// swipe is finished as a release.
	/// </summary>
	private float swipeTimeLeft = 0;
	/// <summary>
	/// True while a touch that began beyond the reference line waits for its release to trigger a
	/// tap hit instead of a swipe.
	/// </summary>
	private bool directMode = false;

	public void ShakeCamera(){
		CameraWork.Instance.CameraShake ();
	}
	public bool canSwipe {
		get { return _canSwipe; }  
		set { _canSwipe = value; }  
	}
	public PlayerCtrl player;
	private bool showTouchVfx = true;

	public static MainGameCtrl instance {
		get { return _instance; }
	}

	/// <summary>
	/// Awake runs before any Start, so the instance and the spawned character exist before Start
	/// and InitCoroutine look them up.
	/// </summary>
	private void Awake() {
		_instance = this;
		CreateMainCharacter ();
	}

	private void CreateMainCharacter(){
		string path = "Prefabs/MainCharacter/";

		// A saved stage overrides playerData.catId with its own catId, so a resumed stage spawns
		// the same cat; the prefab name comes from masterCat by that id.
		if (Game.instance.stageSaveData != null) {
			Game.instance.playerData.catId = Game.instance.stageSaveData.catId;
			path += Game.instance.masterCat [Game.instance.stageSaveData.catId];
		} else {
			path += Game.instance.masterCat [Game.instance.playerData.catId];
		}
		GameObject mainChar = Instantiate (Resources.Load (path)) as GameObject;
		mainChar.transform.SetParent (GameObject.Find ("Player").transform);
	}
	/// <summary>
	/// Subscriptions are undone in OnDisable so a disabled controller receives no win or touch
	/// callbacks.
	/// </summary>
	private void OnEnable() {
		EventManager.onGameWin += Win;
		Gesture.onTouchE += OnTouchE;
		Gesture.onTouchDownE += OnTouchDownE;
		Gesture.onTouchUpE += OnTouchUpE;
	}

	private void OnDisable() {
		EventManager.onGameWin -= Win;
		Gesture.onTouchE -= OnTouchE;
		Gesture.onTouchDownE -= OnTouchDownE;
		Gesture.onTouchUpE -= OnTouchUpE;
	}

	void Start () {
		_bounding = new Rect(-tranRightWall.position.x, tranRightWall.position.z+ tranRightWall.lossyScale.z * 0.5f,  tranRightWall.position.x * 2,  tranRightWall.lossyScale.z);
		StartCoroutine(InitCoroutine());
	}

	/// <summary>
	/// Also reused by the RESTART branch. Timeline: player init, 5 s wait, batting zone spread and
	/// ready voice, then START two seconds later, about 7 s in.
	/// </summary>
	private IEnumerator InitCoroutine () {
		player = PlayerCtrl.Instance;

		CharacterDialogControl.instance.mainCharacterTrans = player.tr;

		if(player)
			player.Init ();
		else
			yield return null;

		yield return new WaitForSeconds(5f);

		BattingZone.Instance.Spread ();
		
		AudioManager.Instance.PlaySfx("Voice_Ready_Go", 1, 1f, 0.25f, false, 254);

		StartCoroutine (WaitForChangeGameState (GAME_STATE.START, 2f));
		yield return new WaitForSeconds (1.2f);
	}

	void Update () {
		// Branches that change _state run only for one frame; PLAYING repeats every frame, while
		// IDLE, READY and PAUSE do nothing.
		switch(_state) {
			case GAME_STATE.IDLE:
				break;
			
			case GAME_STATE.READY:
				break;

			// Resets dropped items and returns to READY with swiping allowed.
			case GAME_STATE.RESETBALL:
				DropItemManager.instance.Reset ();
				_canSwipe = true;
				_state = GAME_STATE.READY;
				break;

			// Swiping stays disabled until InitCoroutine sets START again.
			case GAME_STATE.RESTART:
				_state = GAME_STATE.READY;
				StageManager.Instance.Reset ();
				player.Reset ();
				_canSwipe = false;
				StartCoroutine (InitCoroutine ());
				break;

			case GAME_STATE.START:
				_state = GAME_STATE.READY; 
				_canSwipe = true;
				StageManager.Instance.UpdateStage(0.5f, true);
				break;

			case GAME_STATE.PLAYING:
				TryToSaveTempData ();
				break;

			// The loss banner and wave log are skipped when StageManager reports a revive is
			// possible; StageManager.Lose still runs after two seconds.
			case GAME_STATE.OVER:
				_state = GAME_STATE.IDLE;
				player.Lose ();
				TimeIndicator.Instance.PauseCountDown ();
				if (!StageManager.Instance.CanRevive ()) {
					ResultBanner.Instance.Show (ResultBanner.ShowType.Lose);
					StageManager.Instance.SaveWaveLog (WaveLogData.ResultCode.Lose);
				}
				// Time scale is restored to 1 in every ending branch so the delayed
				// WaitForGameOver is not stalled by a paused or slowed clock.
				Time.timeScale = 1;
				_canSwipe = false;
				StartCoroutine (WaitForGameOver (2f, false));
				break;

			case GAME_STATE.TIME_OUT:
				_state = GAME_STATE.IDLE;
				player.Lose ();
				ResultBanner.Instance.Show (ResultBanner.ShowType.TimeOut);
				StageManager.Instance.SaveWaveLog (WaveLogData.ResultCode.TimeOut);
				Game.instance.SaveOnePlayDataToLog (false, WaveLogData.ResultCode.TimeOut);
				Time.timeScale = 1;
				_canSwipe = false;
				StartCoroutine (WaitForGameOver (2f, false));
				break;

			case GAME_STATE.WIN:
				_state = GAME_STATE.IDLE;
				Time.timeScale = 1;
				_canSwipe = false;
				StartCoroutine (WaitForGameOver (2f, true));
				break;
			
			case GAME_STATE.PAUSE:
				break;
			
			// Treated as a player loss here, but the delayed call is routed to
			// StageManager.NewWin.
			case GAME_STATE.NEW_WIN:
				_state = GAME_STATE.IDLE;
				player.Lose ();
				Time.timeScale = 1;
				_canSwipe = false;
				StartCoroutine (WaitForGameOver (2f, false, true));
				break;
		}

		// Velocity adjustment runs every frame whatever the state.
		if (player) {
			player.AdjustVelocity ();
		}
	}

	public IEnumerator WaitForChangeGameState(GAME_STATE state, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		_state = state;
	}

	/// <summary>
	/// Total delay before RESETBALL is waitTime plus 2 seconds.
	/// </summary>
	private IEnumerator WaitForShowBallResetText(float waitTime) {
		yield return new WaitForSeconds (waitTime);
		StartCoroutine (WaitForChangeGameState (GAME_STATE.RESETBALL, 2f));
	}

	/// <summary>
	/// Ends any fever and closes the turn before reporting the outcome; isWin takes precedence over
	/// isNewWin.
	/// </summary>
	private IEnumerator WaitForGameOver(float waitTime, bool isWin, bool isNewWin = false) {
		yield return new WaitForSeconds(waitTime);
		if (PlayerCtrl.Instance.IsFevering())
		{
			PlayerCtrl.Instance.FeverEnd();
		}
		PlayerCtrl.Instance.TurnEndAndStart();
		if( isWin) {
			StageManager.Instance.Win();
		} else if (isNewWin) {
			StageManager.Instance.NewWin();
		} else {
			StageManager.Instance.Lose();
		}
	}

	private bool _tapEnabled = true;
	public void SetTapEnable(bool enabled){
		_tapEnabled = enabled;
	}

	/// <summary>
	/// Classifies a touch by where it lands on the ball-height plane relative to the reference z:
	/// beyond it arms direct mode, behind it with the ball beyond it may launch a skill, and behind
	/// it with the ball behind it starts a swipe.
	/// </summary>
	void OnTouchDownE(Vector2 pos) {
		showTouchVfx = true;

		// showTouchVfx is reset before any early return, so each new touch starts with VFX
		// enabled.
		if (NeedDisableTapForTutoiral ()) {
			return;
		}
		if (!_tapEnabled) {
			return;
		}

		if (Time.timeScale == 0)
			return;

		Vector3 objPos = Common.RayToWorldPositionOnBallHight (Camera.main.ScreenPointToRay(pos));
		BallCtrl mainBall = player.getCurrentBall ();
		if (mainBall == null) {
			return;
		}

		if (PlayerCtrl.Instance.hp <= 0)
			return;
		
		directMode = false;
		if (objPos.z > tranReference.position.z) {
			if (!_canSwipe)
				return;
			//direct mode
			if (mainBall.tr.position.z < tranReference.position.z) {
				directMode = true;
			}
		} else if (mainBall.tr.position.z > tranReference.position.z) {
			// A skill launches only when the touch lies inside the white ground area: |x| below
			// whiteGroundWidth and z below whiteGroundHeight.
			if (Mathf.Abs (objPos.x) < whiteGroundWidth && objPos.z < whiteGroundHeight)
				player.LaunchSkill ();
		} else {
			if (!_canSwipe)
				return;

			isSwiping = true;

			// Shifts the last sample into preStartPoint so OnTouchE can compare the two most
			// recent touch points.
			if (preStartPoint != startPoint) {
				preStartPoint = startPoint;
			}
			startPoint = pos;
			swipeTimeLeft = 3600f;

			Ray ray = Camera.main.ScreenPointToRay (pos);
			RaycastHit hit;
			// The ball is snapped only if the screen ray hits some collider; its heading turns
			// toward the touch while its speed magnitude is kept.
			if (Physics.Raycast (ray, out hit)) {
				if (objPos != mainBall.tr.position) {
					mainBall.tr.rotation = Quaternion.LookRotation (objPos - mainBall.tr.position);
					mainBall.ballVelocity = (objPos - mainBall.tr.position).normalized * mainBall.ballVelocity.magnitude;
					mainBall.tr.position = objPos;
				}
			}
		}
	}
	private void OnTouchE(Vector2 pos) {
		if (NeedDisableTapForTutoiral ()) {
			return;
		}

		// startPoint of zero means no swipe is open, and direct-mode touches ignore drags until
		// release.
		if (Time.timeScale == 0 || startPoint == Vector2.zero || directMode)
			return;

		if (swipeTimeLeft == 0) {
			OnTouchUpE (pos);
			return;
		}

		if (!_canSwipe)
			return;

		if (PlayerCtrl.Instance.hp <= 0)
			return;

		Vector3 objPos = Common.RayToWorldPositionOnBallHight (Camera.main.ScreenPointToRay(pos));
		BallCtrl mainBall = player.getCurrentBall ();
		if (mainBall == null) {
			return;
		}
		// Dragging up to or past the reference line, or more than 30 units sideways, ends the
		// swipe as a release with no touch VFX.
		if (objPos.z >= tranReference.position.z || Mathf.Abs (objPos.x) > 30) {
			showTouchVfx = false;
			OnTouchUpE(pos);
			return;
		}

		if (swipeTimeLeft > 0) {
			swipeTimeLeft -= Time.deltaTime ;
			if (swipeTimeLeft < 0) {
				swipeTimeLeft = 0;
				showTouchVfx = false;
				OnTouchUpE (pos);
				return;
			}
		}

		// The ball follows only when the two last sampled touch points differ, so a finger held
		// still does not re-aim it.
		if (mainBall.tr.position != objPos) {
			if (preStartPoint != startPoint) {
				mainBall.tr.rotation = Quaternion.LookRotation (objPos - mainBall.tr.position);
				mainBall.ballVelocity = (objPos - mainBall.tr.position).normalized * mainBall.ballVelocity.magnitude;
				mainBall.tr.position = objPos;
			}
		} 
		if (preStartPoint != startPoint) {
			preStartPoint = startPoint;
		}
		startPoint = pos;
	}

	/// <summary>
	/// Ends a swipe or direct tap: checks gates, may switch to PLAYING, then dashes the player
	/// toward the raycast hit and locks swiping for one second.
	/// </summary>
	void OnTouchUpE(Vector2 pos) {
		isSwiping = false;
		if (NeedDisableTapForTutoiral ()) {
			// While tutorials block input, a release during PLAYING with enemies present can show
			// the disabled-touch effect.
			if (state == MainGameCtrl.GAME_STATE.PLAYING && TutorialManager.Instance.NeedShowDisableVFX() && StageManager.Instance.enemyList.Count > 0) {
				VFXTouchControl.Instance.ShowTouchVFX (pos, 1);
			}

			return;
		}

		if (PlayerCtrl.Instance.hp <= 0)
			return;

		if (showTouchVfx) {	
			VFXTouchControl.Instance.ShowTouchVFX (pos, 0);
		}

		
		// Without direct mode, a paused clock or no open swipe stops here; a direct-mode tap goes
		// on even with startPoint at zero.
		if (Time.timeScale == 0 || startPoint == Vector2.zero)
			if (!directMode)
				return;

		if (!_canSwipe)
			return;

		Vector3 objPos = Common.RayToWorldPositionOnBallHight (Camera.main.ScreenPointToRay(pos));
		BallCtrl mainBall = player.getCurrentBall ();
		if (mainBall == null) {
			return;
		}
		// Only releases landing beyond the reference line trigger a hit.
		if (objPos.z < tranReference.position.z) {
			return;
		}

		// A release away from its last sampled point moves the game into PLAYING; the ball-switch
		// countdown starts only in staff stages, after tutorial 1, or from wave 3 on.
		if (_state == GAME_STATE.START || _state == GAME_STATE.READY || _state == GAME_STATE.PLAYING) {
			if (startPoint != pos) {
				_state = GAME_STATE.PLAYING;
				if (Game.instance.IsStaffActiveStage() || Game.instance.playerData.tutorialDone [1] || StageManager.Instance.waveCnt > 2) {
					BallSwitchIndicator.Instance.StartCountDown ();
				}
			}
		}

		Ray ray = Camera.main.ScreenPointToRay (pos);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit)) {
			if (directMode) {
				//ball in direct mode
				directMode = false;

				FieldUIManager.Instance.DeployMark (pos);
				if (objPos.z > tranReference.position.z) {
					// Direct taps count only up to 100 units past the back wall and only while the
					// ball is still on the near side.
					if (objPos.z < tranBackWall.position.z + 100f) {
						if (mainBall.tr.position.z < tranReference.position.z) {
							player.StartDash (pos, hit.point, tranReference.position.z);

							AudioManager.Instance.PlaySfx("SFX_BattleScene_WhiteCatHitBall");

							// Random.Range on ints excludes 3, so r is 0, 1 or 2 and an extra
							// voice plays two times in three.
							int r = Random.Range (0, 3);
							if(r<2)
								AudioManager.Instance.PlaySfx("white_hit_ball"+r);

							mainBall.swipeBonus = 1.1f;

							player.ReactForTap (pos, tranReference.position.z);
						}
					}
				}
			} else {
				// A plain tap with enough SP while tutorial 9 is pending shows its hint instead of
				// hitting and re-enables swiping after 0.5 s rather than 1 s.
				if (startPoint == pos && Game.instance.playerData.tutorialDone [5] && !Game.instance.playerData.tutorialDone [9] && player.sp > 50f && !player.IsInSkilling ()) {
					//show hint
					TutorialManager.Instance.ShowTutorialWithoutTarget (9);
					_canSwipe = false;
					StartCoroutine (EnableSwipe (0.5f));
					return;
				}
				player.StartDash (pos, hit.point, tranReference.position.z);

				AudioManager.Instance.PlaySfx("SFX_BattleScene_WhiteCatHitBall");

				int r = Random.Range (0, 3);
				if(r<2)
					AudioManager.Instance.PlaySfx("white_hit_ball"+r);

				mainBall.swipeBonus = 1.1f;

				player.ReactForSwiping (preStartPoint, pos, hit.point, tranReference.position.z);
			}
		}
		// Clearing startPoint closes the swipe so later drags are ignored until a new touch down.
		startPoint = Vector2.zero;

		_canSwipe = false;
		directMode = false;
		StartCoroutine (EnableSwipe (1f));
	}


	/// <summary>
	/// True when the current wave has a pending tutorial that must block taps; staff-active stages
	/// never block. Waves 1, 2, 4, 7 and 11 check their own tutorial flags, and any wave may block
	/// through ShouldShowEnemyInstruction.
	/// </summary>
	private bool NeedDisableTapForTutoiral(){
		if (Game.instance.IsStaffActiveStage()) {
			return false;
		}

		if (StageManager.Instance.waveCnt == 1 && !Game.instance.playerData.tutorialDone [0]) {
			//show eat ball tutorial
			return true;
		}
		if (StageManager.Instance.waveCnt == 2 && !Game.instance.playerData.tutorialDone [20]) {
			//show eat ball tutorial
			return true;
		}

		if (StageManager.Instance.waveCnt == 4 && !Game.instance.playerData.tutorialDone [1]) {
			//show color switch tutorial
			return true;
		}

		if (StageManager.Instance.waveCnt == 4 && !Game.instance.playerData.tutorialDone [11]) {
			//show power up tutorial
			return true;
		}

		if (StageManager.Instance.waveCnt == 11 && !Game.instance.playerData.tutorialDone [6]) {
			//show power up tutorial
			return true;
		}

		if (StageManager.Instance.waveCnt == 7 && !Game.instance.playerData.tutorialDone [2]) {
			//show barier tutorial
			return true;
		}
		if (TutorialManager.Instance.ShouldShowEnemyInstruction (StageManager.Instance.waveCnt)) {
			//show item tutorial
			return true;
		}
		return false;
	}

	/// <summary>
	/// Besides re-allowing swipes, turns off an active ball strike effect on the current ball.
	/// </summary>
	private IEnumerator EnableSwipe(float delay) {
		yield return new WaitForSeconds (delay);
		_canSwipe = true;

		BallCtrl playerBall = player.getCurrentBall ();
		if (playerBall != null && playerBall.ballFX.GetBallStrike ().isActive ()) {
			playerBall.ballFX.GetBallStrike ().Deactivate ();
		}
	}

	public void Win() {
		_state = GAME_STATE.WIN;
	}

	public void DrawLine(Vector3 startPos, Vector3 endPos) {
		LineRenderer render = GetComponent<LineRenderer> ();
		// The line is clamped to 80 units from startPos along the given direction, tapering from
		// width 2 to 0, and collapsed to zero length after 2 seconds.
		endPos = startPos + (endPos - startPos).normalized * 80f;
		render.SetPosition (0, startPos);
		render.SetPosition (1, endPos);
		render.SetWidth (2f, 0f);

		StartCoroutine("WaitForResetLineRenderer", 2f);
	}

	IEnumerator WaitForResetLineRenderer(float waitTime) {
		yield return new WaitForSeconds (waitTime);
		LineRenderer render = GetComponent<LineRenderer> ();
		render.SetPosition (0, Vector3.zero);
		render.SetPosition (1, Vector3.zero);
	}

	/// <summary>
	/// Saves endless-mode HP only in PLAYING and not in staff stages.
	/// </summary>
	void TryToSaveTempData() {
		if (Game.instance.IsStaffActiveStage()) {
			return;
		}
		if(state != MainGameCtrl.GAME_STATE.PLAYING)
			return;
		
		float endTime = Time.time;
		float startTime = endTime - Time.deltaTime;
		int intStartTime = Mathf.FloorToInt (startTime);
		int intEndTime = Mathf.FloorToInt (endTime);
		// Fires on the frame whose time span crosses from a whole second 5k to 5k+1; for example
		// Time.time 11.02 with deltaTime 0.03 gives floors 10 and 11, so it saves.
		if (intStartTime %  5 == 0 && intEndTime % 5 == 1) {
			Game.instance.SaveEndlessPlayerData (PlayerCtrl.Instance.hp);
		}
	}
}
