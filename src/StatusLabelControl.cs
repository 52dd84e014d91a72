/*
 * Shows a buff or debuff pop-up that follows an enemy on screen for 1.5 seconds. SetStatus stores
 * the enemy, fires the animator trigger for the status and restarts the hide timer. Update then
 * projects the enemy into canvas-local coordinates every frame until the coroutine clears the
 * enemy and the show flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StatusLabelControl : MonoBehaviour
{
    public bool show = false;

    /// <summary>
    /// This is the height in screen pixels above the enemy: 90 for a Robot and 60 for any other
    /// enemy.
    /// </summary>
    private float offSet = 60.0f;
    private Transform enemy;
    private Transform tr;
    private Animator animator;
    private Image statusIcon;
    private bool showing;
    private Canvas canvas;
    private Coroutine hideCoroutine;

    public Sprite SpeedDownIcon;

    void Start()
    {
        tr = transform;
        animator = GetComponent<Animator>();
        statusIcon = tr.GetChild(0).GetComponent<Image>();
        canvas = statusIcon.canvas;
    }

    void Update()
    {
        if (enemy && show)
        {
            // Subtracting the screen centre measures the position from the middle, and dividing by
            // scaleFactor turns pixels into canvas units. For example, on a 1920x1080 screen with
            // scale 2, an enemy at (960,540) gives (0,60), so the label sits at (0,30).
            Vector3 screenCenter = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0);
            Vector3 vPos = Camera.main.WorldToScreenPoint(enemy.position) - screenCenter;
            vPos.z = 0;
            vPos.y += offSet;
            vPos /= canvas.scaleFactor;
            tr.localPosition = vPos;
        }
    }

    public void SetStatus(EnemyBase pEnemy, EnemyStatus pStat)
    {
        enemy = pEnemy.transform;

        show = true;
        switch (pStat)
        {
            // Down statuses play the debuff pop-up and Up statuses the buff pop-up. Any other
            // status fires no trigger but still shows the label and starts the timer.
            case EnemyStatus.SpeedDown:
                animator.SetTrigger("Trigger_DebuffPopUp");
                break;
            case EnemyStatus.SpeedUp:
                animator.SetTrigger("Trigger_BuffPopUp");
                break;
            case EnemyStatus.AttackUp:
                animator.SetTrigger("Trigger_BuffPopUp");
                break;
            case EnemyStatus.AttackDown:
                animator.SetTrigger("Trigger_DebuffPopUp");
                break;
        }
        // Each call restarts the timer, so a newer pop-up gets its full 1.5 seconds.
        if (hideCoroutine != null) StopCoroutine(hideCoroutine);
        hideCoroutine = StartCoroutine(StatusIconHideCoroutine());
        if (pEnemy.name.Contains("Robot"))
        {
            offSet = 90.0f;
        }
        else
        {
            offSet = 60.0f;
        }
    }

    IEnumerator StatusIconHideCoroutine()
    {
        yield return new WaitForSeconds(1.5f);

        enemy = null;
        show = false;
    }
}
