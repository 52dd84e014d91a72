/*
 * Offers a paid jump that starts an endless run at a later wave, or a free skip that starts the
 * run normally. jumpStep chooses both the cost from Config.TransPortCost and the start wave
 * jumpStep * 10 + 1. The plus and minus buttons move jumpStep within the range that the current
 * cat's best clear allows, and UpdateUI refreshes the texts and the OK button after each change.
 * Jump spends the coins, records the start wave in jumpLevel, and changes to GameScene after a
 * one-second delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EndlessTransport : MonoBehaviour {
    private Text coin;
    private Text wave;
    private Text desc;
    private Animator panelAnimator;
    private Button okBtn;

    private int jumpStep = 0;

    static EndlessTransport _instance;
    public static EndlessTransport instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;

        // Widgets are cached in Awake so they already exist when Start calls ResetJumpStep, which
        // uses them through UpdateUI.
        coin = transform.FindChild("CoinText").GetComponent<Text>();
        wave = transform.FindChild("WaveText").GetComponent<Text>();
        desc = transform.FindChild("Desc").GetComponent<Text>();
        panelAnimator = transform.parent.GetComponent<Animator>();
        okBtn = transform.FindChild("Ok").GetComponent<Button>();
    }

    void Start()
    {
        ResetJumpStep();

        DeactivePanel();
    }

    public void UpdateUI()
    {
        int startWave = jumpStep * 10 + 1;
        int cost = Config.TransPortCost[jumpStep];
        coin.text = Common.CovertIntToString(cost, 4);
        wave.text = Common.CovertIntToString(startWave, 2);
        // OK is usable only when the player's coins cover the current cost; for example, 300 coins
        // against a cost of 500 disables it.
        okBtn.interactable = (Game.instance.getUserCoin() >= cost);
        InitText();
    }

    public void InitText()
    {
        desc.text = LocalizationManager.dictionary["transport"];
    }

    public void DeactivePanel()
    {
        gameObject.SetActive(false);
    }

    public void ActivePanel()
    {
        gameObject.SetActive(true);
    }

    public void ResetJumpStep()
    {
        // Integer division truncates toward zero, so a best of 35 gives (35 - 1) / 10 = 3, which
        // is start wave 31. A best of 0 gives -1 / 10 = 0, and the result is capped at 5.
        jumpStep = Mathf.Clamp((Game.instance.playerData.stageCleared[Game.instance.playerData.catId] - 1) / 10, 0, 5);
        UpdateUI();
    }

    public void OnPlusButtonPressed()
    {
        // This is the same limit as in ResetJumpStep, checked after the increment: with a best of
        // 35, a step of 3 goes to 4 and is pulled back to 3.
        int maximumCleared = (Game.instance.playerData.stageCleared[Game.instance.playerData.catId] - 1) / 10;
        jumpStep++;
        if (jumpStep > maximumCleared)
        {
            jumpStep = maximumCleared;
        }
        if (jumpStep > 5)
        {
            jumpStep = 5;
        }

        UpdateUI();
    }

    public void OnMinusButtonPressed()
    {
        jumpStep--;
        if(jumpStep < 0)
        {
            jumpStep = 0;
        }

        UpdateUI();
    }

    public void Jump()
    {
        // The coin total and the spendCoin result are both checked; if either fails, jumpStep and
        // the scene stay unchanged.
        if (Game.instance.getUserCoin() < Config.TransPortCost[jumpStep])
            return;

        bool isSpendable = Game.instance.spendCoin(Config.TransPortCost[jumpStep]);
        if (!isSpendable)
            return;

        Game.instance.jumpLevel[Game.instance.playerData.catId] = jumpStep * 10 + 1;

        panelAnimator.SetTrigger("Trigger_hide_transport");

        Game.instance.saveLocalUserData();
        Game.instance.spendRealStamina(1);
        // The header coin counter is moved by the negative cost so it matches the coins just
        // spent.
        HeaderUIManager.instance.headerCoinIndicator.AddTargetNumber(-Config.TransPortCost[jumpStep]);
        HeaderUIManager.instance.RefreshAll();

        new EventLogData().SaveEventData(EventLogData.EventType.Transport, jumpStep.ToString());

        StartCoroutine(ChangeToGameSceneCorutine());
    }

    public void Skip()
    {
        panelAnimator.SetTrigger("Trigger_hide_transport");
        
        Game.instance.UpdatePlayCount();
        Game.instance.spendRealStamina(1);
        HeaderUIManager.instance.RefreshStamina();

        SceneManager.Instance.ChangeScene("GameScene", 0.7f);
    }

    public void Hide()
    {
        // This resets the step without refreshing the texts, so UpdateUI or ResetJumpStep must run
        // before the texts match it again.
        jumpStep = 0;
        panelAnimator.SetTrigger("Trigger_hide_transport");
    }

    /// <summary>
    /// The play count and the achievement are updated after the one-second wait, just before the
    /// scene change.
    /// </summary>
    IEnumerator ChangeToGameSceneCorutine()
    {
        yield return new WaitForSeconds(1.0f);
        Game.instance.UpdatePlayCount();
        AchievementManager.Instance.AddAchiveCnt("teleport_cnt", 1, true);
        SceneManager.Instance.ChangeScene("GameScene");
    }
}
