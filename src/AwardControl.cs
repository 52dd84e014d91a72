/*
 * Shows one prize from a treasure chest and animates it leaving. SetPrize picks the icon and the
 * "x N" text, then hides the text. ShowUp plays the entry animation, and ShowNumber slides the
 * item 26 units left and reveals the count once the 0.3 s tween ends. LeaveToCoin or LeaveToShop
 * flies the item to a fixed local point while shrinking it to zero. When that tween finishes, the
 * item either refreshes the header coin display or pulses the shop button, and then deactivates
 * itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AwardControl : MonoBehaviour {

	private Animator chestAnimator;
	public PrizeType type;
	public Image prizeIcon;
	public int prizeNumber;
	public Text prizeNumText;
	public int boxIndex;
	private HeaderCoinIndicator headerCoin;
	private Transform shopButton;

	private void Awake() {
		prizeIcon = GetComponent<Image> ();
		prizeNumText = GetComponentInChildren<Text> ();
		chestAnimator = transform.parent.GetComponent<Animator>();
		// Relies on a fixed hierarchy: the parent holds the chest Animator, and the
		// great-grandparent has children named CoinText and ShopButton.
		headerCoin = transform.parent.parent.parent.FindChild("CoinText").GetComponent<HeaderCoinIndicator>();
		shopButton = transform.parent.parent.parent.FindChild ("ShopButton");
	}

	public void SetPrize(PrizeType pType, int pID,  int pNum, int pOrder){
		if (pType == PrizeType.fragment) {
			prizeIcon.sprite = Resources.Load<Sprite> ("Sprite/Fragments/fragment_" + pID.ToString ());
			prizeNumber = pNum;
			prizeNumText.text = "x " + prizeNumber.ToString ();
		} else if (pType == PrizeType.coin) {
			// pOrder 0, 1 and 2 map to coin2, coin1 and coin0. Any other value leaves the previous
			// sprite in place.
			if(pOrder == 0){
				prizeIcon.sprite = Resources.Load<Sprite> ("Sprite/coin2");
			}else if(pOrder == 1){
				prizeIcon.sprite = Resources.Load<Sprite> ("Sprite/coin1");
			}else if(pOrder == 2){
				prizeIcon.sprite = Resources.Load<Sprite> ("Sprite/coin0");
			}
			prizeNumber = pNum;
			prizeNumText.text = "x " + prizeNumber.ToString ();
		} else {
			// prizeNumber and the text keep whatever values an earlier call set.
			prizeIcon.sprite = null;
		}
		type = pType;
		// The count stays hidden until ShowNumberCoroutine enables it.
		prizeNumText.enabled = false;
	}

	public void ShowUp(){
		GetComponent<Animator>().SetTrigger("Trigger_ShowUp");
	}

	public void ChestScale(){
		// The chest closes once this box's award count in TreasureChestControl reaches zero.
		if (TreasureChestControl.Instance.awardCount [boxIndex] == 0) {
			chestAnimator.SetTrigger ("Trigger_Close");
		} else {
			chestAnimator.SetTrigger ("Trigger_Scale");
		}
	}

	public void ShowNumber(){
		Vector3 tweenTarget = transform.localPosition;
		tweenTarget.x -= 26;
		Hashtable ht = new Hashtable ();
		ht.Add ("position" ,tweenTarget);
		ht.Add ("time" ,0.3f);
		ht.Add ("easeType", iTween.EaseType.easeInOutBack);
		ht.Add ("isLocal", true);
		iTween.MoveTo (gameObject, ht);
		StartCoroutine (ShowNumberCoroutine ());
	}

	public void LeaveToCoin(){
		Vector3 tweenTarget = new Vector3 (-141f, 558f, 0);
		Hashtable ht = new Hashtable ();
		ht.Add ("position" ,tweenTarget);
		ht.Add ("time" ,1f);
		ht.Add ("easeType", iTween.EaseType.easeOutExpo);
		ht.Add ("isLocal", true);
		// iTween calls this private method by name when the move ends; the scale tween has no
		// callback.
		ht.Add ("oncomplete","LeaveToCoinTweenComplete");
		iTween.MoveTo (gameObject, ht);
		Hashtable ht2 = new Hashtable ();
		ht2.Add ("scale", Vector3.zero);
		ht2.Add ("time",1f);
		ht2.Add ("easeType", iTween.EaseType.easeOutExpo);
		ht2.Add ("isLocal", true);
		iTween.ScaleTo (gameObject, ht2);
	}

	public void LeaveToShop(){
		Vector3 tweenTarget = new Vector3 (100f, 87f, 0);
		Hashtable ht = new Hashtable ();
		ht.Add ("position" ,tweenTarget);
		ht.Add ("time" ,1f);
		ht.Add ("easeType", iTween.EaseType.easeOutExpo);
		ht.Add ("isLocal", true);
		ht.Add ("oncomplete","LeaveToShopTweenComplete");
		iTween.MoveTo (gameObject, ht);
		Hashtable ht2 = new Hashtable ();
		ht2.Add ("scale", Vector3.zero);
		ht2.Add ("time",1f);
		ht2.Add ("easeType", iTween.EaseType.easeOutExpo);
		ht2.Add ("isLocal", true);
		iTween.ScaleTo (gameObject, ht2);
	}
	
	void LeaveToCoinTweenComplete(){
		int coin = Game.instance.getUserCoin ();
		headerCoin.Set (coin);
		gameObject.SetActive (false);
	}

	void LeaveToShopTweenComplete(){
		shopButton.GetComponent<Animator> ().CrossFade ("Scale", 0);
		gameObject.SetActive (false);
	}

	IEnumerator ShowNumberCoroutine() {
		// This delay matches the 0.3 s slide in ShowNumber, so the count appears once the item
		// stops moving.
		yield return new WaitForSeconds (0.3f);
		prizeNumText.enabled = true;
	}
}
