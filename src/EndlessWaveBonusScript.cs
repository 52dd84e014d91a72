/*
 * Runs the bonus panel shown between waves in endless mode, where the player can swap one of the
 * two equipped balls for a ball picked on a scrolling slider. UpdateUI fills the two equipped
 * images and the slider slots from the shared game data. OnSliding turns the slider content's
 * vertical position into a selected ball id and enables or disables the swap buttons from it.
 * SwitchBall writes the swap into the player data and starts a two-phase scale tween: the images
 * shrink, SizeTweenComplete swaps their sprites, and then they grow back. Show must come before
 * Hide, which closes the panel once and moves the stage on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

public class EndlessWaveBonusScript : MonoBehaviour {

	private Image[] newBall = new Image[6];
	private Image ball1;
	private Image ball2;

	private Transform tr;
	private Transform contentTr;
	private Transform leftButton;
	private Transform rightButton;

	private bool tweening = false;
	private float preSize;
	private float currentSize;
	private int ballIndex;

	private Animator animator;
	private bool canOk = false;
	
	public int[] growedAbilityIndex;
	/// <summary>
	/// Reference content y values, one per slider slot from 0 to 4; only the midpoints between
	/// neighbours are used to pick a slot.
	/// </summary>
	static float[] stardardPos = new float[] { -670f, -540f, -410f, -280f, -150f };
	/// <summary>
	/// Id the slider currently points at, or the ball just swapped out after a swap; it stays -1
	/// until OnSliding first runs, and SwitchBall does nothing while it is -1.
	/// </summary>
	private int ballToSwitch = -1;
	/// <summary>
	/// Ball id taken out by the last swap, shown in the slider slot once the shrink phase ends.
	/// </summary>
	private int switchedBall = -1;
	
	private static EndlessWaveBonusScript _instance;
	public static EndlessWaveBonusScript instance {
		get {
			return _instance;
		}
	}
	
	#region AWAKE & SCENE OPEN
	
	void Awake ()
	{
		_instance = this;
		
		tr = this.transform;
		contentTr = tr.FindChild("BallSwitcher/Panel/Content");
		
		ball1 = tr.FindChild("BallSwitcher/Ball1").GetComponent<Image>();
		ball2 = tr.FindChild("BallSwitcher/Ball2").GetComponent<Image>();
		
		newBall[0] = tr.FindChild("BallSwitcher/Panel/Content/NewBall1").GetComponent<Image>();
		newBall[1] = tr.FindChild("BallSwitcher/Panel/Content/NewBall2").GetComponent<Image>();
		newBall[2] = tr.FindChild("BallSwitcher/Panel/Content/NewBall3").GetComponent<Image>();
		newBall[3] = tr.FindChild("BallSwitcher/Panel/Content/NewBall4").GetComponent<Image>();
		newBall[4] = tr.FindChild("BallSwitcher/Panel/Content/NewBall5").GetComponent<Image>();
		newBall[5] = tr.FindChild("BallSwitcher/Panel/Content/NewBall6").GetComponent<Image>();
		
		leftButton = tr.FindChild("Button1");
		rightButton = tr.FindChild("Button2");
		
		this.animator = GetComponent<Animator>();
	}
	
	#endregion

	#region UI
	
	public void UpdateUI()
	{
		ball1.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[Game.instance.stageSaveData.firstBall, 0]];
		// A second ball id of -1 (a one-ball run) hides the second ball image.
		ball2.gameObject.SetActive(Game.instance.stageSaveData.secondBall != -1);
		if(Game.instance.stageSaveData.secondBall != -1)
			ball2.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[Game.instance.stageSaveData.secondBall, 0]];
		
		// Walks all seven ball ids and skips the equipped ones, so slot n holds the n-th
		// unequipped id: owned balls show their sprite, others the placeholder. With two different
		// balls equipped, only five of the six slots are filled.
		int slotIndex = 0;
		for(int i = 0; i < 7; ++i)
		{
			if(i == Game.instance.playerData.firstBallId || i == Game.instance.playerData.secondBallId)
				continue;
			
			if(Game.instance.playerData.ball.ContainsKey(i))
			{
				newBall[slotIndex].sprite = AtlasManager.dictSprites[Game.instance.masterBallData[i, 0]];
			}
			else
			{
				newBall[slotIndex].sprite = AtlasManager.dictSprites["Hatena"];
			}
			++slotIndex;
		}

		// Refreshes the selected id and the button states for the slider's current position.
		OnSliding();
	}
	
	public bool SetWaveRandomInfo(bool isBonusAvailable, int[] abilityIndex, int ballId)
	{
		// With neither a bonus nor a ball, the method returns false and leaves the panel
		// untouched; ballId is used only for this check.
		if(!isBonusAvailable && ballId == -1)
			return false;
		
		growedAbilityIndex = abilityIndex;
		UpdateUI();

		return true;
	}
	
	public int[] GetGrowedAbilityIndex()
	{
		return growedAbilityIndex;
	}
	
	#endregion
	
	#region Change Size
	
	/// <summary>
	/// index 0 swaps the first equipped ball and 1 the second; the old id is kept in switchedBall
	/// so the slider slot can show it after the swap, and it becomes the selected ball.
	/// </summary>
	public void SwitchBall(int index)
	{
		ballIndex = index;
		
		// Without a selected id there is nothing to swap.
		if(ballToSwitch == -1)
			return;

		// Example: firstBallId 2 with id 4 selected and index 0 gives firstBallId 4, switchedBall
		// 2 and ballToSwitch 2, so pressing again swaps the two balls back.
		if(index == 0)
		{
			int temp = Game.instance.playerData.firstBallId;
			Game.instance.playerData.firstBallId = ballToSwitch;
			switchedBall = temp;
		}
		else if(index == 1)
		{
			int temp = Game.instance.playerData.secondBallId;
			Game.instance.playerData.secondBallId = ballToSwitch;
			switchedBall = temp;
		}
		ballToSwitch = switchedBall;

		// Phase one shrinks from full size to zero; SizeTweenComplete starts the regrow phase.
		preSize = 1;
		currentSize = 0;
		
		this.animator.SetTrigger("Trigger_ChangeCat");
		StartCoroutine(SizeChangeCoroutine());
	}
	
	protected IEnumerator SizeChangeCoroutine()
	{
		// A running tween is stopped and one frame is waited before the new one starts, so two
		// tweens never drive the same scale.
		if(tweening)
		{
			iTween.Stop(this.gameObject);
			tweening = false;
			yield return null;
		}
		
		Hashtable tweenHash = new Hashtable();
		tweenHash.Add("name", "endlessSizeTween");
		tweenHash.Add("from", preSize);
		tweenHash.Add("to", currentSize);
		tweenHash.Add("easeType", iTween.EaseType.easeInBack);
		tweenHash.Add("time", 0.5f);
		tweenHash.Add("onupdatetarget", this.gameObject);
		tweenHash.Add("oncompletetarget", this.gameObject);
		tweenHash.Add("onupdate", "SizeTweenUpdate");
		tweenHash.Add("oncomplete", "SizeTweenComplete");
		// ignoretimescale keeps the animation running while the game's time scale is zero.
		tweenHash.Add("ignoretimescale", true);
		tweening = true;
		
		iTween.ValueTo(this.gameObject, tweenHash);
	}
	
	protected void SizeTweenUpdate(float per)
	{
		// Read every frame, so the slot that scales is whichever one the slider points at right
		// now.
		int selectedBallIndex = GetSelectedBallIndex();

		if(ballIndex == 0)
		{
			ball1.transform.localScale = Vector3.one * per;
			newBall[selectedBallIndex].transform.localScale = Vector3.one * per;
		}
		else
		{
			ball2.transform.localScale = Vector3.one * per;
			newBall[selectedBallIndex].transform.localScale = Vector3.one * per;
		}
	}
	
	protected void SizeTweenComplete()
	{
		tweening = false;
		
		// Only the end of the shrink phase swaps sprites and starts the regrow from 0 to 1; when
		// the regrow ends, currentSize is 1 and the sequence stops.
		if(currentSize != 1)
		{
			ball1.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[Game.instance.playerData.firstBallId, 0]];

			if(Game.instance.playerData.secondBallId == -1)
			{
				ball2.gameObject.SetActive(false);
			}
			else
			{
				ball2.gameObject.SetActive(true);
				ball2.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[Game.instance.playerData.secondBallId, 0]];
			}

			int selectedBallIndex = GetSelectedBallIndex();
			// Filling the empty second slot of a one-ball run swaps no ball out.
			if(switchedBall != -1)
				newBall[selectedBallIndex].sprite = AtlasManager.dictSprites[Game.instance.masterBallData[switchedBall, 0]];

			preSize = 0;
			currentSize = 1;			
			
			StartCoroutine(SizeChangeCoroutine());
		}
	}
	
	#endregion
	
	#region Show/Hide
	
	public void Show()
	{
		canOk = true;
		animator.SetTrigger("Trigger_In");
		AudioManager.Instance.PlaySfx("SFX_BattleScene_MechanicalPanel_On");
	}
	
	public void Hide()
	{
		// Hide acts only once after each Show, so repeated calls do not reset the ball or advance
		// the stage twice.
		if(!canOk) {
			return;
		}
		
		animator.SetTrigger("Trigger_Hide");
		AudioManager.Instance.PlaySfx("SFX_BattleScene_MechanicalPanel_Off");

		StageManager.Instance.ResetBall();
		StageManager.Instance.NextBgAndBgm();
		
		canOk = false;
	}

	#endregion

	/// <summary>
	/// Called while the slider moves and when the panel is refreshed; both swap buttons are enabled
	/// only when the ball under the slider is owned.
	/// </summary>
	public void OnSliding()
	{
		ballToSwitch = GetSelectedBallId();
		bool isBallExist = Game.instance.playerData.ball.ContainsKey(ballToSwitch);
		// Both buttons share one flag, because either equipped slot may take the selected ball.
		leftButton.FindChild("Button").GetComponent<Button>().interactable = isBallExist;
		rightButton.FindChild("Button").GetComponent<Button>().interactable = isBallExist;
	}

	private int GetSelectedBallIndex()
	{
		// Counts how many midpoints the content y lies above. The midpoints are -605, -475, -345
		// and -215, so y -400 gives index 2, and the result always falls between 0 and 4.
		int selectedIndex = 0;
		float selectedY = contentTr.GetComponent<RectTransform>().anchoredPosition.y;
		for(int j = 0; j < stardardPos.Length - 1; ++j)
		{
			float halfY = (stardardPos[j] + stardardPos[j+1]) / 2;
			if(selectedY > halfY)
				++selectedIndex;
		}
		
		return selectedIndex;
	}
	
	private int GetSelectedBallId()
	{
		int selectedIndex = this.GetSelectedBallIndex();
		
		// Maps the slot index back to a ball id by skipping equipped ids: with balls 0 and 3
		// equipped, index 2 yields id 4. If the loop runs out, id stays 0.
		int id = 0;
		for(int i = 0; i < 7; ++i)
		{
			if(i == Game.instance.playerData.firstBallId || i == Game.instance.playerData.secondBallId)
				continue;
			
			if(selectedIndex > 0)
			{
				--selectedIndex;
			}
			else if(selectedIndex == 0)
			{
				id = i;
				break;
			}
		}

		return id;
	}
}
