/*
 * Drives the settings panel. On Start it caches child transforms and the parent's Animator, fills
 * every label from LocalizationManager.dictionary, syncs the toggle animations to the saved player
 * data, then hides itself. Button handlers flip the BGM, SFX, push and tutorial flags in
 * Game.instance.playerData, drive AudioManager where needed, and call saveLocalUserData after each
 * change. The same object switches between the main settings and a support detail view by toggling
 * children in ExchangePanelContent. A language change steps through
 * LocalizationManager.supportedLanguages, reloads the resource, and refreshes this panel plus four
 * sibling panels under the same parent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ConfigScript : MonoBehaviour
{

    /// <summary>
    /// Animator on the parent object. ShowPanel and HidePanel only fire its show and hide triggers;
    /// neither of them calls SetActive.
    /// </summary>
    private Animator panelAnimator;
    private Animator bgmToggleAnimator;
    private Animator sfxToggleAnimator;
    private Animator pushToggleAnimator;
    /// <summary>
    /// Sibling panels found under the same parent in Start and refreshed by ChangeLanguage. If a
    /// name is missing, FindChild gives null and the GetComponent call in ChangeLanguage throws.
    /// </summary>
    private Transform panelBallSelector;
    private Transform panelTransport;
    private Transform panelCatShop;
    private Transform panelResume;

    private Transform labelSettingBtnBGM;
    private Transform labelSettingBtnSFX;
    private Transform labelSettingBtnPush;
    private Transform labelSettingBtnTutorial;
    private Transform textSettingBtnTutorial;

    public Color disabledColor;
    public Color enabledColor;

    private Transform labelLanguageSelector;

    private Transform labelSupportBtn;
    private Transform labelStaffBtn;
    private Transform labelWeiboBtn;

    /// <summary>
    /// Set in Awake, so if more than one instance wakes, the last one wins.
    /// </summary>
    private static ConfigScript _instance = null;
    public static ConfigScript instance
    {
        get
        {
            return _instance;
        }
    }

    /// ------------------------
    /// startup func
    /// 
    /// ------------------------

    void Awake ()
    {
        _instance = this;
    }

    void Start ()
    {
        // Every lookup assumes this exact child hierarchy. Transform.Find returns null for a
        // missing path, and the GetComponent call that follows then throws.
        panelAnimator = transform.parent.GetComponent<Animator>();
        bgmToggleAnimator = transform.Find("SettingBtnBGM").GetComponent<Animator>();
        sfxToggleAnimator = transform.Find("SettingBtnSFX").GetComponent<Animator>();
        pushToggleAnimator = transform.Find("SettingBtnPush").GetComponent<Animator>();
        panelBallSelector = this.transform.parent.FindChild("Panel_ball");
        panelTransport = this.transform.parent.FindChild("Panel_transport");
        panelCatShop = this.transform.parent.FindChild("Panel_catshop");
        panelResume = this.transform.parent.FindChild("Resume");

        labelSettingBtnBGM = transform.Find("SettingBtnBGM/Label");
        labelSettingBtnSFX = transform.Find("SettingBtnSFX/Label");
        labelSettingBtnPush = transform.Find("SettingBtnPush/Label");
        labelSettingBtnTutorial = transform.Find("SettingBtnTutorial/Label");
        textSettingBtnTutorial = transform.Find("SettingBtnTutorial/Text");

        labelLanguageSelector = transform.Find("LanguageSelector/Label");

        labelSupportBtn = transform.Find("SupportBtn/Label");
        labelStaffBtn = transform.Find("StaffBtn/Label");
        labelWeiboBtn = transform.Find("WeiboBtn/Label");

        // Texts come first. InitSettingTexts calls ExchangePanelContent(false), which already runs
        // InitSettingStates, so the next call repeats that state sync.
        InitSettingTexts();
        InitSettingStates();

        // Hidden only at the end of Start, so every reference above is cached before the panel is
        // first used.
        DeactivePanel();
    }

    void Update ()
    {

    }

    public void DeactivePanel ()
    {
        this.gameObject.SetActive(false);
    }

    public void ActivePanel ()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads the saved flags and jumps each toggle Animator straight to its On or Off state with
    /// Play, while the Switch methods use the TurnOn and TurnOff triggers. It also puts the
    /// tutorial button back to its image form and makes it clickable, and colours the staff button
    /// from IsStaffUnlocked.
    /// </summary>
    private void InitSettingStates ()
    {
        // BGM.
        bgmToggleAnimator.Play(Game.instance.playerData.settingBgmOn ? "On" : "Off");

        // SFX.
        sfxToggleAnimator.Play(Game.instance.playerData.settingSfxOn ? "On" : "Off");

        // PUSH.
        pushToggleAnimator.Play(Game.instance.playerData.settingPushOn ? "On" : "Off");

        // Tutorial.
        transform.Find("SettingBtnTutorial/Text").gameObject.SetActive(false);
        transform.Find("SettingBtnTutorial/Image").gameObject.SetActive(true);
        transform.Find("SettingBtnTutorial").GetComponent<Button>().interactable = true;

        // Staff roll.
        transform.Find("StaffBtn/Border").GetComponent<Image>().color = Game.instance.IsStaffUnlocked() ? enabledColor : disabledColor;
        transform.Find("StaffBtn/Label").GetComponent<Text>().color = Game.instance.IsStaffUnlocked() ? enabledColor : disabledColor;
        // The notify badge shows only when the staff roll is unlocked and not yet finished.
        transform.Find("StaffBtn/Notify").gameObject.SetActive(Game.instance.IsStaffUnlocked() && !Game.instance.playerData.staffFinished);
    }

    /// <summary>
    /// Every text is read by key from LocalizationManager.dictionary. ChangeLanguage calls this
    /// again after reloading the resource, so all labels redraw in the new language.
    /// </summary>
    private void InitSettingTexts ()
    {
        SetDefaultMenuname();
        // 初期表示は、メイン設定画面を表示する(お客様サポートではない).
        ExchangePanelContent(false);

        labelSettingBtnBGM.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_bgm"];
        labelSettingBtnSFX.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_sfx"];
        labelSettingBtnPush.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_push"];
        labelSettingBtnTutorial.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_tutorial"];
        textSettingBtnTutorial.GetComponent<Text>().text = LocalizationManager.dictionary["config_already_reset_tutorial"];
        labelLanguageSelector.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_language"];

        labelSupportBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_support"];
        labelStaffBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_staff"];
        labelWeiboBtn.GetComponent<Text>().text = LocalizationManager.dictionary["config_label_weibo"];

        transform.Find("SupportDetail/FacebookBtn/Text").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_facebook"];
        transform.Find("SupportDetail/WechatBtn/TextLine1").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line1"];
        transform.Find("SupportDetail/WechatBtn/TextLine2Left").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line2left"];
        transform.Find("SupportDetail/WechatBtn/TextLine2").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line2"];
        transform.Find("SupportDetail/WechatBtn/TextLine2Right").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line2right"];
        transform.Find("SupportDetail/WechatBtn/TextLine3Left").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line3left"];
        transform.Find("SupportDetail/WechatBtn/TextLine3").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line3"];
        transform.Find("SupportDetail/WechatBtn/TextLine3Right").GetComponent<Text>().text
            = LocalizationManager.dictionary["config_support_wechat_line3right"];

        // The exit label reads U8Controller.hasLogined only when this method runs, that is in
        // Start and in ChangeLanguage.
        if (U8Controller.hasLogined) {
            transform.Find("ExitBtn/Label").GetComponent<Text>().text = LocalizationManager.dictionary["logout"];
        } else {
            transform.Find("ExitBtn/Label").GetComponent<Text>().text = LocalizationManager.dictionary["login"];
        }      
    }

    /// <summary>
    /// Writes the main title into Base/MenuName; SetSupportMenuName writes the support title into
    /// the same text.
    /// </summary>
    private void SetDefaultMenuname ()
    {
        transform.Find ("Base/MenuName").GetComponent<Text>().text = LocalizationManager.dictionary ["config_menu_name"];
    }

    private void SetSupportMenuName ()
    {
        transform.Find("Base/MenuName").GetComponent<Text>().text = LocalizationManager.dictionary["config_support_menu_name"];
    }

    /// ------------------------
    /// menu button onclick func
    /// 
    /// ------------------------

    public void ShowLeadboard ()
    {
        // Does nothing while the home screen is not interactive. Otherwise it shows a simple
        // dialog with the error title and a fixed message.
        if (!Game.instance.IsHomeInteractive())
        {
            return;
        }

        DialogIndicator.instance.ShowSimpleDialog (
            LocalizationManager.dictionary ["error_title"],
            "制作中..."
        );
    }

    // 設定（ポーズ）
    public void ShowPanel ()
    {
        // Same guard as ShowLeadboard. The title is reset because ShowCustomerSupportPanel may
        // have left the support title in place.
        if (!Game.instance.IsHomeInteractive())
        {
            return;
        }

        SetDefaultMenuname();

        // Only fires the parent trigger; nothing here calls ActivePanel.
        panelAnimator.SetTrigger ("Trigger_show_config");
    }

    public void HidePanel ()
    {
        // 設定画面表示時に、サポート詳細が表示されていた場合、
        // 設定メイン画面に戻して設定画面を閉じる.
        ExchangePanelContent (false);

        panelAnimator.SetTrigger ("Trigger_hide_config");
    }

    // BGMオンオフ切り替え.
    public void SwitchBGM ()
    {
        // Turning off plays the off animation and stores false. It then calls ChangeBgmVolume,
        // sets BGMMuted and mutes the channel, in that order.
        if (Game.instance.playerData.settingBgmOn) {
            bgmToggleAnimator.SetTrigger ("TurnOff");
            Game.instance.playerData.settingBgmOn = false;

            AudioManager.Instance.ChangeBgmVolume (350, -1, 0);
            AudioManager.Instance.BGMMuted = true;
            AudioManager.Instance.MuteBgm (true);
        } else {
            bgmToggleAnimator.SetTrigger ("TurnOn");
            Game.instance.playerData.settingBgmOn = true;

            AudioManager.Instance.BGMMuted = false;
            // BGMMuted is cleared first. If the channel is still playing, only its volume is
            // changed; otherwise BGM_UI_1 is started with FadeInBgm. The channel is unmuted last.
            if (AudioManager.Instance.IsBGMChannelPlaying) {
                AudioManager.Instance.ChangeBgmVolume (350, 1, 0);
            } else {
                AudioManager.Instance.FadeInBgm ("BGM_UI_1", 350, true, 1, 0);
            }
            AudioManager.Instance.MuteBgm (false);
        }

        // Player data is written on every toggle, not only when the panel closes.
        Game.instance.saveLocalUserData();
    }

    // SFXオンオフ切り替え.
    public void SwitchSFX ()
    {
        if (Game.instance.playerData.settingSfxOn) {
            sfxToggleAnimator.SetTrigger ("TurnOff");
            Game.instance.playerData.settingSfxOn = false;

            // Only the SFX mute state changes; no volume call is made here, unlike in SwitchBGM.
            AudioManager.Instance.MuteSfx(true);
        } else {
            sfxToggleAnimator.SetTrigger ("TurnOn");
            Game.instance.playerData.settingSfxOn = true;

            AudioManager.Instance.MuteSfx(false);
        }

        Game.instance.saveLocalUserData();
    }

    // プッシュ通知オンオフ切り替え.
    public void SwitchPush ()
    {
        // 通知登録フラグ/解除の切り替え.
        if (Game.instance.playerData.settingPushOn) {
            // Turning off only changes the stored flag and the animation. Only turning on calls
            // LocalPush.RegisterLocalNotification.
            pushToggleAnimator.SetTrigger ("TurnOff");
            Game.instance.playerData.settingPushOn = false;
        } else {
            pushToggleAnimator.SetTrigger ("TurnOn");
            Game.instance.playerData.settingPushOn = true;

            LocalPush.RegisterLocalNotification ();
        }

        Game.instance.saveLocalUserData();
    }

    public void ResetTutorial ()
    {
        // Shows the already-reset text in place of the image and disables the button, then sets
        // and saves settingTutorialOn. InitSettingStates makes the button clickable again whenever
        // it runs.
        textSettingBtnTutorial.gameObject.SetActive (true);
        transform.Find ("SettingBtnTutorial/Image").gameObject.SetActive (false);
        transform.Find("SettingBtnTutorial").GetComponent<Button>().interactable = false;

        Game.instance.playerData.settingTutorialOn = true;
        Game.instance.saveLocalUserData();
    }

    public void ShowCustomerSupportPanel ()
    {
        SetSupportMenuName ();
        ExchangePanelContent (true);
    }

    public void OnClickLeftLanguage ()
    {
        // IndexOf returns -1 for a code that is not in supportedLanguages. Moving left then gives
        // -2, which wraps to the last index. With three languages, index 0 moves to index 2.
        string currentLanguage = LocalizationManager.GetCurrentLanguage ();
        // 表示している言語（配列）と、表示対象の配列位置を算出.
        int totalLang = LocalizationManager.supportedLanguages.Length;
        int currentLangIndex = Array.IndexOf (LocalizationManager.supportedLanguages, currentLanguage);
        int nextLangIndex = currentLangIndex - 1;
        // 左方向にスライド.
        if (nextLangIndex < 0)
                nextLangIndex = totalLang - 1;

        ChangeLanguage (nextLangIndex);
    }

    public void OnClickRightLanguage ()
    {
        string currentLanguage = LocalizationManager.GetCurrentLanguage ();
        // 表示している言語（配列）と、表示対象の配列位置を算出.
        int totalLang = LocalizationManager.supportedLanguages.Length;
        int currentLangIndex = Array.IndexOf (LocalizationManager.supportedLanguages, currentLanguage);
        // Moving right wraps at the end. With three languages, index 2 gives 3, which equals
        // totalLang and becomes 0. An unknown code (-1) moves to index 0.
        int nextLangIndex = currentLangIndex + 1;
        // 右方向にスライド.
        if (nextLangIndex == totalLang)
                nextLangIndex = 0;

        ChangeLanguage (nextLangIndex);
    }

    // FacebookのLogo押下時.
    public void OnClickFacebookBtn() {
        // Opens a fixed page through Application.OpenURL.
        Application.OpenURL("https://www.facebook.com/ExampleStudioPage");
    }
    // WeiboLogo押下時.
    public void OnClickWeiboBtn() {
        string currentLanguage = LocalizationManager.GetCurrentLanguage ();
        // Only the codes ZH and ZH_T get the Weibo page; every other code gets the Facebook page.
        if (currentLanguage == "ZH" || currentLanguage == "ZH_T") {
            Application.OpenURL("http://www.weibo.com/examplegamepage");
        }
        // ZHとZH_T 以外は Facebookページを開くとする.
        else {
            Application.OpenURL("https://www.facebook.com/examplegamepage");
        }
    }

    /// <summary>
    /// Saves the chosen code first, then reloads the language resource, and only then rewrites the
    /// texts, because every refresh reads LocalizationManager.dictionary. The sibling refreshes use
    /// the transforms cached in Start.
    /// </summary>
    private void ChangeLanguage (int nextLangIndex)
    {
        // 次の言語情報をセット.
        string nextLanguage = LocalizationManager.supportedLanguages [nextLangIndex];
        Game.instance.playerData.settingLanguage = nextLanguage;
        Game.instance.saveLocalUserData ();

        // 次の言語情報を読み込む.
        LocalizationManager.ReloadLanguageResource (nextLanguage);
        // 表示切り替え.
        InitSettingTexts();
        panelBallSelector.GetComponent<BallSelectorPanelCtrl> ().InitBallPanels();
        panelTransport.GetComponent<EndlessTransport>().InitText();
        panelCatShop.GetComponent<CatShopScript>().RefreshCatShopUI();
        panelResume.GetComponent<EndlessResumeMenu>().UpdateUI();
    }

    /// <summary>
    /// Shows either the main settings buttons or SupportDetail, one at a time. LanguageSelector is
    /// hidden in both modes, and WeiboBtn and SupportBtn are forced off after their toggle. It ends
    /// by syncing the toggle and staff state again.
    /// </summary>
    private void ExchangePanelContent (bool isSupportMenu)
    {
        transform.Find ("SettingBtnBGM").gameObject.SetActive (!isSupportMenu);
        transform.Find ("SettingBtnSFX").gameObject.SetActive (!isSupportMenu);
        transform.Find ("SettingBtnPush").gameObject.SetActive (!isSupportMenu);
        transform.Find ("SettingBtnTutorial").gameObject.SetActive (!isSupportMenu);
        transform.Find ("LanguageSelector").gameObject.SetActive (false);
        transform.Find ("SupportBtn").gameObject.SetActive (!isSupportMenu);
        // Add Staff Roll.
        transform.Find ("StaffBtn").gameObject.SetActive (!isSupportMenu);
        transform.Find ("WeiboBtn").gameObject.SetActive (!isSupportMenu);
        
        transform.Find ("SupportDetail").gameObject.SetActive (isSupportMenu);

        // Temprilary disable.
        transform.Find ("WeiboBtn").gameObject.SetActive (false);
        // Temprilary disable.
        transform.Find ("SupportBtn").gameObject.SetActive (false);

        InitSettingStates();
    }

    // スタッフロールへ遷移.
    public void TransitToStaffRoll() {
        // Does nothing unless the staff roll is unlocked, which matches the greyed-out look set in
        // InitSettingStates.
        if (!Game.instance.IsStaffUnlocked()) {
            return;
        }
        
        AudioManager.Instance.PlaySfx("se_buttonPressed", 0.2f, 1f, 0f, false, 255);

        // Resume data.
        Game.instance.InitOnePlayData();
        Game.instance.ActiveStageId = StageAccessor.STAFF_STAGE_ID;
        SceneManager.Instance.ChangeScene("StaffRoll");
    }
}
