/*
 * Fills and animates a confirmation panel for unlocking or upgrading a ball. Show picks the title,
 * icon, name, cost and cost colours, then calls StarsUpdate and PropertiesUpdate and triggers the
 * show animation. For an upgrade with a next level, PropertiesUpdate rebuilds the skill text so
 * that each number that changes is followed by a gap; it records where each gap starts in
 * arrowIndex and the new number in arrowString. OnGUI then reads the laid-out skill text and moves
 * the arrow labels into those gaps, while FixedUpdate pulses the alpha of the highest star. OnOK
 * runs the callback given to Show and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Soomla.Store;

public class PanelUpgradeConfirm : MonoBehaviour {
    #region exposed values
    public Text titleText;
    public Text coinText;
    public Text fragmentText;
    public Text attackText;
    public Text criticalText;
    public Text speedText;
    public Text skillText;

    public Image iconImage;
    public Image fragmentImage;
    public Text nameText;
    public Transform starsRoot;
    public Text nextAttackText;
    public Text nextCriticalText;
    public Text nextSpeedText;
    public Text nextSkillText;
    public Animator animator;
    /// <summary>
    /// Labels placed by OnGUI; the i-th one shows arrowString[i] at position arrowIndex[i] in the
    /// skill text.
    /// </summary>
    public Text[] skillArrows;
    public Sprite[] rareIconBgs;
    public Sprite[] rareNameBgs;
    #endregion
    #region private values
    private static PanelUpgradeConfirm __instance = null;
    public static PanelUpgradeConfirm Instance { get { return __instance; } }
	/// <summary>
	/// Positions in the rebuilt skill text where each changed number ends, paired by index with the
	/// next-level numbers.
	/// </summary>
	private List<int> arrowIndex;
	private List<string> arrowString;
	/// <summary>
	/// Direction and current alpha of the pulsing star.
	/// </summary>
	float _shiningDirection = 1;
	float _shiningA = 0;
	private bool isFreeForOldUsers = false;
	public bool IsFreeForOldUsers { get { return isFreeForOldUsers; } }
    #endregion
	public delegate void VoidDelegate();
	private VoidDelegate onOK;

	Image _shiningStar;

	/// <summary>
	/// Set once PropertiesUpdate has built arrow data, so that OnGUI starts placing arrows.
	/// </summary>
	bool updateArrow;
	#region lifecycles
    void Awake()
    {
        __instance = this;
    }
	// Use this for initialization
	void Start () {
        arrowIndex = new List<int>();
		arrowString = new List<string>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate(){
		if (null!=_shiningStar){
			// Alpha moves by 2 per second and reverses once it leaves the range 0 to 1, so each
			// fade takes about half a second.
			_shiningA += Time.fixedDeltaTime*2.0f*_shiningDirection;
			if (_shiningA >1.0f || _shiningA<0){
				_shiningDirection *=-1;
			}
			var color = _shiningStar.color;
			color.a = _shiningA;
			_shiningStar.color = color;
		}
	}

	#endregion
    #region Show methods

    /// <summary>
    /// level is the current level, and 0 stands for a ball not owned yet. The callback is kept for
    /// OnOK.
    /// </summary>
    public void Show(bool isUnlock, int ballId, int level=0, 
   	                 bool hasEnoughCoin=true, bool hasEnoughFragments=true, VoidDelegate onOK=null)
    {
		this.onOK = onOK;
        if (isUnlock) titleText.text = LocalizationManager.dictionary["unlock_ball"];
        else titleText.text = LocalizationManager.dictionary["upgrade_ball"];

		// Arrow data is cleared first, and an unlock shows no next-level column.
		arrowIndex = new List<int>();
		arrowString = new List<string>();
		nextAttackText.gameObject.SetActive(!isUnlock);
		nextCriticalText.gameObject.SetActive(!isUnlock);
		nextSpeedText.gameObject.SetActive(!isUnlock);
		nextSkillText.gameObject.SetActive(!isUnlock);

        foreach (var arrow in skillArrows)
        {
            arrow.gameObject.SetActive(false);
        }
        
		string skillName = Game.instance.masterBallData[ballId, 1];

        //icon
        iconImage.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[ballId, 0]];
        // The real name and skill description appear only once the highest unlocked value passes
        // this ball's unlock condition. Otherwise "???" and the unlock requirement are shown.
        nameText.text = Game.instance.GetHighestUnlocked() > Config.BALL_UNLOCK_CON[ballId] ? 
            LocalizationManager.dictionary[skillName] : "???";
        skillText.text = Game.instance.GetHighestUnlocked() > Config.BALL_UNLOCK_CON[ballId] ? 
                         LocalizationManager.dictionary[skillName + "_desc"] : 
                         LocalizationManager.GetReplacableString("ball_unlock_desc", Config.BALL_UNLOCK_CON[ballId].ToString());

		//coin and fragments
		var costs = Config.Instance._catballCosts[skillName][Mathf.Clamp(level, 0, 5)];
		fragmentImage.sprite = LoadManager.LoadFragmentSprite("fragment_"+ballId);
		fragmentText.text = costs.fragment.ToString();
        fragmentText.color = hasEnoughFragments ? Color.white : Config.COLOR_RED;
		isFreeForOldUsers = false;
        if (!isUnlock)
        {
			string coinS = "FREE";
            //the rocket level1 item
			if (ballId == 7 && StoreInventory.GetItemBalance("rocket_ball") < 1 && level <= 1)
				isFreeForOldUsers = true;

            // The coin text shows the cost when the level is below 6, the price is positive and
            // the ball is not free; it shows "MAX" at level 6 and "FREE" otherwise. For example
            // level 6 fails level < 6 and falls to MAX.
            if (level < 6 && ShopItemAssets.BALL_PRICE_ENDLESS[ballId, level] > 0 && !isFreeForOldUsers)
            {
				coinS = costs.coin.ToString();
            }
            else if (level == 6){
				coinS = "MAX";
			}
			coinText.text = coinS;
        }
        else
        {
			string coinS = "FREE";
            if (ShopItemAssets.BALL_PRICE_ENDLESS[ballId, 0] > 0)
            {
				coinS = costs.coin.ToString();
            }
			coinText.text = coinS;
        }
        coinText.color = hasEnoughCoin ? Color.white : Config.COLOR_RED;

		//stars
		StarsUpdate(level);

		//propertites
		PropertiesUpdate(ballId, level);

        animator.SetTrigger("ShowUpgrade");
	}

    #endregion

    #region public methods

    public void OnOK()
    {
		if (null!=onOK){
			onOK();
		}
        Hide();
	}

    public void OnNO()
    {
        Hide();
	}

    public void Hide()
    {
        animator.SetTrigger("HideUpgrade");
    }

	/// <summary>
	/// Shows level stars counted over child Images, inactive ones included. For level 3 the first
	/// two are white, the third becomes the pulsing star and the rest are hidden. Level 0 hides
	/// them all and stops the pulse.
	/// </summary>
	public void StarsUpdate(int level){
		int starIndex = 0;
		_shiningStar = null;
		foreach(Image img in starsRoot.GetComponentsInChildren<Image>(true)){
			if (starIndex == level-1){
				_shiningStar = img;
				img.gameObject.SetActive(true);	
			}
			else if (starIndex < level){
				img.gameObject.SetActive(true);	
				img.color = Color.white;

			}
			else{
				img.gameObject.SetActive(false);
			}
			starIndex ++;
		}
	}
    #endregion

	void OnGUI(){
		// Runs only after PropertiesUpdate has set updateArrow and the skill text has been laid
		// out, because the character and vertex data come from that layout.
		if (arrowIndex.Count > 0 && skillText.cachedTextGenerator.characterCount > 0 && updateArrow)
		{
			for (int i = 0; i < arrowIndex.Count; i++)
			{
				if (skillText.cachedTextGenerator.characterCount > arrowIndex[i])
				{
					UICharInfo charInfo = skillText.cachedTextGenerator.characters[arrowIndex[i] + 3];
					int index = arrowIndex[i] - 1;
					skillArrows[i].gameObject.SetActive(true);

					//position
					var rectTransform = skillArrows[i].transform;
					var xSide = charInfo.cursorPos.x;
					// The arrow's x comes from a character past the recorded position, and its y
					// from the middle of the quad of the character before it. Dividing by the
					// canvas scale factor turns layout units into a local position.
					var ySide = (skillText.cachedTextGenerator.verts[index * 4].position.y + skillText.cachedTextGenerator.verts[index * 4 + 2].position.y) / 2;
					rectTransform.localPosition = new Vector2(xSide, ySide) / GetComponentInParent<Canvas>().scaleFactor;

					//arrow
					skillArrows[i].text = arrowString[i];
				}
			}
		}
	}

    public void PropertiesUpdate(int ballId, int level)
    {
		// Level 0 means a new ball: level 1 stats are shown and no next-level comparison is built.
		bool isNew = level == 0;
		if (isNew) level = 1;
        
		string skillName = Game.instance.masterBallData[ballId, 1];
        
		Config.CatballProperties props = Config.Instance._catballProperties[skillName][level - 1];
		attackText.text = props.attackDown + "~" + props.attackUp;
		criticalText.text = props.critical.ToString() + "%";
		speedText.text = props.speed.ToString();
		// A ball not unlocked yet keeps the unlock condition that Show put in the skill text.
		if (Game.instance.GetHighestUnlocked() > Config.BALL_UNLOCK_CON[ballId])
			skillText.text = props.detail;

		int nextLevel = level + 1;
			
		// Past level 6, or for a new ball, the plain detail text stays.
		if (nextLevel<=6 && !isNew)
		{
			Config.CatballProperties nextProps = Config.Instance._catballProperties[skillName][nextLevel-1];
			nextAttackText.text = nextProps.attackDown + "~" + nextProps.attackUp;
			nextCriticalText.text = nextProps.critical.ToString() + "%";
			nextSpeedText.text = nextProps.speed.ToString();
			nextSkillText.text = nextProps.detail;

            nextSkillText.gameObject.SetActive(false);

			int currentIndex = 0;
			int nextIndex = 0;
			string text = string.Empty;

			arrowIndex = new List<int>();
			int commaCount = 0;
			// Commas are counted, full-width or plain, so that a line break can be added after the
			// last one while copying.
			foreach(char c in props.detail)
			{
				if (c.CompareTo('，')==0 || c.CompareTo(',')==0)
					commaCount ++;
			}
			
			// Walks both detail strings number by number. Each pass copies the current text up to
			// and including its next number, and skips the next-level text up to its matching
			// number; the non-number parts of the next-level text are never copied. For example
			// "Deal 10 damage" against "Deal 12 damage" gives "Deal 10", records index 7, adds
			// seven spaces and stores "12". The next pass copies " damage" with both numbers
			// empty.
			while (currentIndex < props.detail.Length && nextIndex < nextProps.detail.Length)
			{
				string currentNum = string.Empty;
				string nextNum = string.Empty;
				
				for ( ; currentIndex < props.detail.Length; currentIndex++)
				{
					char currentChar = props.detail[currentIndex];
					if (char.IsNumber(currentChar) || currentChar.CompareTo('.') == 0)
						currentNum += currentChar;
					else
					{
						if (currentNum.Length > 0)
							break;
					    
						text += currentChar;
						if (currentChar.CompareTo('，')==0 || currentChar.CompareTo(',')==0)
						{
							commaCount --;
							if (commaCount==0)
								text +='\n';
						}
					}
				}
				
				for ( ; nextIndex < nextProps.detail.Length; nextIndex++)
				{
					char nextChar = nextProps.detail[nextIndex];
					if (char.IsNumber(nextChar) || nextChar.CompareTo('.') == 0)
						nextNum += nextChar;
					else if (nextNum.Length > 0)
						break;
				}
				
				// A changed number gets a gap for the arrow label to sit in: four spaces, one more
				// per character of the new number, and one extra.
				if (currentNum.CompareTo(nextNum) != 0){
					text += currentNum;
					arrowIndex.Add(text.Length);
					text += "    ";
					for(int i =0; i < nextNum.Length; i++){
						text += " ";
					}
					text += " ";
					arrowString.Add(nextNum);
				}else{
					text += currentNum;
				}
			}
			
			updateArrow = true;
			skillText.text = text;
		}

        var costs = Config.Instance._catballCosts[skillName][0];
		// Rarity starts at 1, so rare 1 picks the first background sprite.
		iconImage.transform.parent.GetComponent<Image>().sprite = rareIconBgs[costs.rare-1];
		nameText.transform.parent.GetComponent<Image>().sprite = rareNameBgs[costs.rare-1];
	}
    #region private methods
    #endregion
	#region static methods
	#endregion

}
