/*
 * Drives a carousel panel for choosing among four cats, with five icon slots centred on the
 * current index. Start caches child transforms, loads the four sprites from AtlasManager and hides
 * the panel. The turn methods step the index with wrap-around and fire animator triggers;
 * RefreshCatShopUI redraws icons, colours, locks and texts from Game.instance player data and
 * re-enables turning. Confirming writes the index to playerData.catId, saves, refreshes the home
 * cat and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatShopScript : MonoBehaviour {	
	
	// get from the sprite atlas
	Sprite[] catIcon = new Sprite[4];
    /// <summary>
    /// Order matches the index 0–3; each name is both a sprite key and the suffix of the
    /// localization keys.
    /// </summary>
    string[] cats = {"normal", "punk", "robot", "dog"};

	// cat prices
	int[] price = {0, -1, -1, -1, -1, -1, -1};

	// members
	private Animator panelAnimator;
	private Animator horizonAnimator;
	private Transform icon1;
	private Transform icon2; 
	private Transform icon3; 
	private Transform icon4; 
	private Transform icon5;
	private Transform unlock;
	private Transform unlockSpecial;
	private Button OkButton;
	private Text avatarName;
	private Text avatarDesc;
	private bool canClick = true;
    public Color unlockColor = new Color(99f / 255f, 163f / 255f, 201f / 255f);
    public Color hideColor = Color.black;
    /// <summary>
    /// Currently centred cat, kept in 0–3 by the wrap in the turn methods.
    /// </summary>
    private int index;

	// singleton
	private static CatShopScript _instance;
	public static CatShopScript instance{
		get {
			return _instance;
		}
	}

	void Awake () {
		// Whichever instance ran Awake last is the one returned by the instance property.
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		index = Game.instance.playerData.catId;
		panelAnimator = transform.parent.GetComponent<Animator>();
		horizonAnimator = transform.FindChild("Base/Horizon").GetComponent<Animator>();
		icon1 = transform.FindChild("Base/Horizon/Icon1");
		icon2 = transform.FindChild("Base/Horizon/Icon2");
		icon3 = transform.FindChild("Base/Horizon/Icon3");
		icon4 = transform.FindChild("Base/Horizon/Icon4");
		icon5 = transform.FindChild("Base/Horizon/Icon5");
		unlock = transform.FindChild("Frame/Unlock");
		unlockSpecial = transform.FindChild("Frame/UnlockSpecial");
		avatarName = transform.FindChild("Frame/Name").GetComponent<Text>();
		avatarDesc = transform.FindChild("Frame/Desc").GetComponent<Text>();
		OkButton = transform.FindChild("Frame/ButtonOK").GetComponent<Button>();
		// Every name in cats must exist in AtlasManager.dictSprites or the lookup throws.
		for (int i = 0; i < catIcon.Length; i++) {
            catIcon[i] = AtlasManager.dictSprites[cats[i]];
		}
        DeactivePanel();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void  DeactivePanel () {
		gameObject.SetActive(false);
	}

	public void  ActivePanel () {
		gameObject.SetActive(true);
	}

	public void HorizonTurnLeft () {
		if (!canClick)
			return;
		// Further turns are ignored until RefreshCatShopUI sets canClick back to true.
		canClick = false;
		index ++;
		// Wraps forward: index 3 becomes 4, then 0.
		if (index >= 4)
			index = 0;
		horizonAnimator.SetTrigger("TriggerTurnLeft");
	}

	public void HorizonTurnRight () {
		if (!canClick)
			return;
		canClick = false;
		index --;
		// Wraps backward: index 0 becomes -1, then 3.
		if (index <= -1)
			index = 3;
		horizonAnimator.SetTrigger("TriggerTurnRight");
	}

	public void ShowPanel () {
		if (!Game.instance.IsHomeInteractive ())
			return;
        // The panel opens only when more than one cat is not hidden.
        if (Game.instance.CatNotHideCount() <= 1)
            return;
		panelAnimator.SetTrigger("Trigger_show_cats");
	}

	public void HidePanel () {
		panelAnimator.SetTrigger("Trigger_hide_cats");
	}

	public void OnOkButtonPressed () {
        // The chosen cat is stored and saved before the home cat is refreshed, so the refresh sees
        // the new id.
        Game.instance.playerData.catId = index;
        Game.instance.saveLocalUserData();
        HomeCatCtrl.Instance.Refresh();
		panelAnimator.SetTrigger("Trigger_hide_cats");
	}

	public void RefreshCatShopUI () {
		// button can be pressed
		canClick = true;
		// icon images
		icon1.GetComponent<Image>().sprite = catIcon[(index + 2) % 4];
		// Slot 3 is the centre. For index 1 the slots show cats 3, 0, 1, 2, 3; slots 1 and 5 both
		// show the cat opposite the centre.
		icon2.GetComponent<Image>().sprite = catIcon[(index + 3) % 4];
		icon3.GetComponent<Image>().sprite = catIcon[index % 4];
		icon4.GetComponent<Image>().sprite = catIcon[(index + 1) % 4];
		icon5.GetComponent<Image>().sprite = catIcon[(index + 2) % 4];
		// icon colors
        icon1.GetComponent<Image>().color = Game.instance.IsCatHide("avatar_name_" + cats[(index + 2) % 4]) ? hideColor : Game.instance.playerData.avatarUnlocked[(index + 2) % 4] ? Color.white : unlockColor;
        // A hidden cat gets hideColor; otherwise an unlocked cat is white and a locked one uses
        // unlockColor.
        icon2.GetComponent<Image>().color = Game.instance.IsCatHide("avatar_name_" + cats[(index + 3) % 4]) ? hideColor : Game.instance.playerData.avatarUnlocked[(index + 3) % 4] ? Color.white : unlockColor;
        icon3.GetComponent<Image>().color = Game.instance.IsCatHide("avatar_name_" + cats[(index + 0) % 4]) ? hideColor : Game.instance.playerData.avatarUnlocked[(index + 0) % 4] ? Color.white : unlockColor;
        icon4.GetComponent<Image>().color = Game.instance.IsCatHide("avatar_name_" + cats[(index + 1) % 4]) ? hideColor : Game.instance.playerData.avatarUnlocked[(index + 1) % 4] ? Color.white : unlockColor;
        icon5.GetComponent<Image>().color = Game.instance.IsCatHide("avatar_name_" + cats[(index + 2) % 4]) ? hideColor : Game.instance.playerData.avatarUnlocked[(index + 2) % 4] ? Color.white : unlockColor;
		// locks
		icon1.FindChild("Lock").gameObject.SetActive(!Game.instance.playerData.avatarUnlocked[(index + 2) % 4]);
		// The lock overlay follows unlock state only, so a hidden cat still shows a lock if it is
		// locked.
		icon2.FindChild("Lock").gameObject.SetActive(!Game.instance.playerData.avatarUnlocked[(index + 3) % 4]);
		icon3.FindChild("Lock").gameObject.SetActive(!Game.instance.playerData.avatarUnlocked[(index + 0) % 4]);
		icon4.FindChild("Lock").gameObject.SetActive(!Game.instance.playerData.avatarUnlocked[(index + 1) % 4]);
		icon5.FindChild("Lock").gameObject.SetActive(!Game.instance.playerData.avatarUnlocked[(index + 2) % 4]);
		// avatar name
		avatarName.text = string.Empty;
		// avatar description
		avatarDesc.text = Game.instance.IsCatHide("avatar_name_" + cats[index]) || !Game.instance.playerData.avatarUnlocked[index] ? "???" : LocalizationManager.dictionary["avatar_desc_"+cats[index]];
		// price
		int thePrice = price[index];
        // A hidden cat shows "???". A locked cat shows the unlock condition filled with
        // Config.avatarUnlockLevel for its index, and an unlocked cat shows its localized name.
        if (Game.instance.IsCatHide("avatar_name_" + cats[index]))
        {
            unlockSpecial.GetComponent<Text>().text = "???";
        }
        else
        {
            if (!Game.instance.playerData.avatarUnlocked[index])
            {
                unlockSpecial.GetComponent<Text>().text = LocalizationManager.GetReplacableString("unlock_condition", new string[] { Config.avatarUnlockLevel[index].ToString() });
            }
            else
            {
                unlockSpecial.GetComponent<Text>().text = LocalizationManager.dictionary["avatar_name_" + cats[index]];
            }
        }
        if (!Game.instance.IsCatHide("avatar_name_" + cats[index]))
        {
            // These are skipped for a hidden cat, so both texts keep the visibility set for the
            // previously shown cat.
            unlock.gameObject.SetActive(thePrice > 0);
            unlockSpecial.gameObject.SetActive(thePrice < 0 || Game.instance.playerData.avatarUnlocked[index]);
        }
		// ok button
        OkButton.interactable = (!Game.instance.IsCatHide("avatar_name_" + cats[index]) && Game.instance.playerData.avatarUnlocked[index]);	
	}
}
