/*
 * Shows a saved endless run and lets the player either resume it or discard it. Start caches the
 * child widgets by path and hides every child. UpdateUI fills those widgets from
 * Game.instance.stageSaveData, and ActivePanel makes them visible. Resume carries the saved coins
 * into the play data and changes to GameScene. DeleteSave hides the panel through the parent's
 * animator, logs the abandoned run as ForceQuit, reinitialises the play data and shows the road
 * map.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessResumeMenu : MonoBehaviour {

    private Text currentWave;
    private Text bestWave;

    private Transform tr;
    private Transform panelTransport;

    private Image firstBall;
    private Image secondBall;
    private Image cat;

    private Text desc;

    private Animator panelAllAnimator;

    /// <summary>
    /// Awake stores the latest instance so other scripts can reach the panel through instance; a
    /// second copy would replace the first.
    /// </summary>
    static EndlessResumeMenu _instance;
    public static EndlessResumeMenu instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        tr = transform;

        currentWave = tr.FindChild("Score/Current").GetComponent<Text>();
        bestWave = tr.FindChild("Score/Best").GetComponent<Text>();

        firstBall = tr.FindChild("FirstBall").GetComponent<Image>();
        secondBall = tr.FindChild("SecondBall").GetComponent<Image>();

        panelTransport = tr.parent.FindChild("Panel_transport");

        cat = tr.FindChild("Cat").GetComponent<Image>();

        desc = tr.FindChild("Desc").GetComponent<Text>();

        panelAllAnimator = tr.parent.GetComponent<Animator>();

        // Children start hidden, and ActivePanel is what shows them.
        DeactivePanel();
    }

    public void UpdateUI()
    {
        // Without saved stage data nothing is updated, so the widgets keep their previous
        // contents.
        if (Game.instance.stageSaveData != null)
        {
            currentWave.text = Game.instance.stageSaveData.waveCnt .ToString();
            // The best wave is read from stageCleared indexed by the saved catId, and the cat
            // sprite below uses the same catId.
            bestWave.text = Game.instance.playerData.stageCleared[Game.instance.stageSaveData.catId].ToString();

            firstBall.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[Game.instance.stageSaveData.firstBall, 0]];
            // A secondBall of -1 means there is no second ball, so its image is hidden rather than
            // left showing an earlier sprite.
            if(Game.instance.stageSaveData.secondBall == -1)
            {
                secondBall.enabled = false;
            }
            else
            {
                secondBall.sprite = AtlasManager.dictSprites[Game.instance.masterBallData[Game.instance.stageSaveData.secondBall, 0]];
                secondBall.enabled = true;
            }

            cat.sprite = AtlasManager.dictSprites[EndlessResultUI.cats[Game.instance.stageSaveData.catId]];

            desc.text = LocalizationManager.dictionary["resume_notice"];
        }
    }

    public void DeactivePanel() {

        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void ActivePanel() {
        foreach (Transform child in this.transform)
        {
            child.gameObject.SetActive(true);
        }
    }

    public void Resume()
    {
        // Coins from the save are copied into the stage play data before the scene change, so the
        // resumed run starts with them.
        Game.instance.stagePlayData.StageCoin = Game.instance.stageSaveData.coin;

        Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;

        SceneManager.Instance.ChangeScene("GameScene");
    }

    public void Hide()
    {
        panelAllAnimator.SetTrigger("Trigger_hideResume");
    }

    public void SaveWaveLog(WaveLogData.ResultCode resultCode)
    {
        // ResetWaveLogData is called before the fields are filled and again after SaveWaveLogData,
        // which brackets the single save.
        WaveLogData waveLog = new WaveLogData();
        waveLog.ResetWaveLogData();
        waveLog.resultCode = resultCode;
        waveLog.catId = Game.instance.stageSaveData.catId;
        waveLog.playCnt = Game.instance.playerData.playCount;
        waveLog.waveCnt = Game.instance.stageSaveData.waveCnt;
        waveLog.hp = Game.instance.playerSaveData.HP;
        waveLog.sp = Game.instance.stageSaveData.SP;
        waveLog.firstBall = Game.instance.stageSaveData.firstBall;
        waveLog.secondBall = Game.instance.stageSaveData.secondBall;
        waveLog.SaveWaveLogData();
        waveLog.ResetWaveLogData();
    }

    public void DeleteSave()
    {
        panelAllAnimator.SetTrigger("Trigger_hideResume");

        Game.instance.CheckIfNeedResetTutorial();
        Game.instance.LoadOnePlayData();
        // Both ForceQuit logs are written after LoadOnePlayData and before RemoveTempData and
        // InitOnePlayData run.
        Game.instance.SaveOnePlayDataToLog(true, WaveLogData.ResultCode.ForceQuit);
        SaveWaveLog(WaveLogData.ResultCode.ForceQuit);
        Game.instance.RemoveTempData();

        Game.instance.ActiveStageId = StageAccessor.ENDLESS_STAGE_ID;

        Game.instance.InitOnePlayData();

        FooterScript.instance.DisplayRoadMap();
    }
}
