/*
 * Rate-us popup. CanShowRatePanel decides whether to prompt. ShowPanel fires the parent Animator's
 * show trigger and, one second later, this object's RateActivate trigger. Either answer sets
 * rateFlag to 1 and saves it, logs the choice as a RateUs event, hides the popup and snaps this
 * Animator back to Default. Yes also opens the store review page after 0.3 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RateScript : MonoBehaviour
{

    private Animator panelAnimator;

    private static RateScript _instance = null;
    public static RateScript instance
    {
        get
        {
            return _instance;
        }
    }

    // STORE へ遷移URL.
    public const string RATE_URL = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
    // 旧STORE へ遷移URL.
    public const string RATE_URL_OLD = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID";

    void Awake ()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        Init ();

        // Cached after Init. ShowPanel and both click handlers use this parent Animator.
        panelAnimator = transform.parent.GetComponent<Animator> ();
        DeactivePanel ();
    }

    void Update ()
    {
    }
    

    /**********************/
    /* PUBLIC FUNCTIONS
    /**********************/

    public void Init ()
    {
        transform.Find("Desc").GetComponent<Text>().text = LocalizationManager.dictionary ["rate_description"];
    }

    public void DeactivePanel ()
    {
        this.gameObject.SetActive (false);
    }

    public void ActivePanel ()
    {
        this.gameObject.SetActive (true);
    }

    // レート催促ポップアップを出すかの判定
    public bool CanShowRatePanel ()
    {
        // Any single condition blocks the prompt. For example, rateFlag 0, freeCoinCount 2,
        // playCount 4, highest unlocked 11, home interactive and no notification returns true. A
        // playCount of 3 alone makes it false.
        if (Game.instance.playerData.rateFlag == 1 || Game.instance.playerData.freeCoinCount <= 1
            || Game.instance.playerData.playCount <= 3 || !Game.instance.IsHomeInteractive()
            || NotificationCtrl.Instance.hasNotification() || Game.instance.GetHighestUnlocked() <= 10) {
              
            return false;
        }
        return true;
    }

    public void ShowPanel ()
    {
        // 言語を毎回設定しなおす（onEnable)が呼ばれないため手動でする.
        Init();

        // 表示.
        panelAnimator.SetTrigger ("Trigger_show_rate");

        // アニメーション再生タイミング.
        StartCoroutine (CrossFadeToRateAnimation ());
    }

    private IEnumerator CrossFadeToRateAnimation ()
    {
        yield return new WaitForSeconds (1f);

        GetComponent<Animator> ().SetTrigger ("RateActivate");
    }

    public void OnClickNo ()
    {
        // Once rateFlag is 1, CanShowRatePanel returns false from then on. The logged value is "0"
        // for No and "1" for Yes.
        Game.instance.playerData.rateFlag = 1;
        Game.instance.saveLocalUserData ();
        new EventLogData ().SaveEventData (EventLogData.EventType.RateUs, "0");

        panelAnimator.SetTrigger ("Trigger_hide_rate");

        // CrossFade with a zero duration jumps straight to the Default state.
        GetComponent<Animator> ().CrossFade ("Default", 0);
    }

    public void OnClickYes ()
    {
        Game.instance.playerData.rateFlag = 1;
        Game.instance.saveLocalUserData ();
        new EventLogData ().SaveEventData (EventLogData.EventType.RateUs, "1");

        panelAnimator.SetTrigger ("Trigger_hide_rate");

        GetComponent<Animator> ().CrossFade ("Default", 0);

        StartCoroutine (OpenRatePage ());
    }

    public IEnumerator OpenRatePage ()
    {
        yield return new WaitForSeconds (0.3f);

        // An iOS version below 7.0 selects the older review URL format.
        if (Common.getIOSVersion () < 7.0) {
            Application.OpenURL(RATE_URL_OLD);
        } else {
            Application.OpenURL(RATE_URL);
        }
    }
}
