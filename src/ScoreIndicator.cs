/*
 * Shows a six-digit score that counts up toward a target over roughly 30 frames, with a "+N" popup
 * for each gain. Points go into scoreBuffer first and reach the target only through
 * addScoreToBoard. In the endless stage the indicator hides itself, but it still keeps the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreIndicator : MonoBehaviour {

    private int score = 0;
    private int targetScore = 0;
    private int addScoreSpeed = 0;
    private int scoreBuffer = 0;
    private Animator latestScoreAnimator;
    private bool isActive = true;

    private static ScoreIndicator _instance = null;
    public static ScoreIndicator Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    // Use this for initialization
    void Start () {
        latestScoreAnimator = transform.FindChild("Latest").GetComponent<Animator>();
        transform.FindChild("Text").GetComponent<Text>().text = Common.CovertIntToString(score, 6);
        if (Game.instance.ActiveStageId == StageAccessor.ENDLESS_STAGE_ID)
        {
            isActive = false;
            gameObject.SetActive(false); 
        }
    }

    // Update is called once per frame
    void Update () {
        // A speed of zero means nothing has been added since the last reset, so there is nothing
        // to count.
        if (addScoreSpeed == 0)
        {
            return;
        }

        if (score < targetScore)
        {
            score += addScoreSpeed;
            score = (score > targetScore) ? targetScore : score;
        }
        // Even when hidden, the score keeps counting up; only the text update is skipped.
        if (!isActive)
        {
            return;
        }
        transform.FindChild("Text").GetComponent<Text>().text = Common.CovertIntToString(score, 6);
    }
	
    public void addTargetScore(int add)
    {
        // A gain still waiting from the previous popup is banked first, so it is not lost when the
        // buffer is overwritten.
        if (scoreBuffer > 0)
        {
            addScoreToBoard();
        }

        // Hidden in endless mode: no popup, so the points go straight to the board.
        if (!isActive)
        {
            scoreBuffer = add;
            addScoreToBoard();
            return;
        }

        transform.FindChild("Latest").GetComponent<Text>().text = "+" + add;
        latestScoreAnimator.Play("Show", -1, 0f);
        // The gain stays buffered until addScoreToBoard is called or the next addTargetScore
        // flushes it.
        scoreBuffer = add;
    }

    public void addScoreToBoard()
    {
        targetScore += scoreBuffer;
        if (targetScore >= 999999)
        {
            targetScore = 999999;
        }

        if (targetScore > score)
        {
            // Spreads the gap over about 30 frames: for a target of 300 and a score of 0, the
            // speed is 10. For a gap of 20, integer division gives 0, which is raised to 1.
            addScoreSpeed = (targetScore - score) / 30;
            addScoreSpeed = (addScoreSpeed < 1) ? 1 : addScoreSpeed;
        }
        scoreBuffer = 0;
    }

    public void ResetScore()
    {
        score = 0;
        targetScore = 0;
        addScoreSpeed = 0;
        scoreBuffer = 0;
    }

    /// <summary>
    /// Returns the target, which includes points the display has not reached yet but excludes any
    /// still-buffered gain.
    /// </summary>
    public int getScore()
    {
        return targetScore;
    }
}
