/*
 * Places a screen-space marker at a tapped point and plays its lock-on animation. A coroutine
 * plays the unlock animation one second after the latest aim. Only LockOn with a ball records a
 * target, and IsVacent reports whether one is held.
 */
using UnityEngine;
using System.Collections;

public class AimingMark : MonoBehaviour
{
    [HideInInspector] public Transform tr;

    Animator animator;
    BallCtrl target;
    Canvas canvas;
    Coroutine unlockCoroutine;

    void Awake()
    {
        tr = transform;
        animator = GetComponent<Animator>();
        canvas = GameObject.Find("ScreenUI_Canvas").GetComponent<Canvas>();
    }

    void Update()
    {
    }

    public void AimAt(Vector2 screenPos)
    {
        LockOn();
        var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        // Offsets are measured from the screen centre and scaled into canvas units: a tap at x 740
        // on a 1080-wide screen with scaleFactor 2 gives localPosition x 100.
        var pos = (Vector3)screenPos - center;
        pos.z = 0;
        pos /= canvas.scaleFactor;
        tr.localPosition = pos;

        // Each call restarts the timer, so the mark is released one second after the latest tap.
        if (unlockCoroutine != null) StopCoroutine(unlockCoroutine);
        unlockCoroutine = StartCoroutine(UnlockCoroutine());
    }

    IEnumerator UnlockCoroutine()
    {
        yield return new WaitForSeconds(1f);
        Unlock();
    }

    public bool IsVacent()
    {
        return target == null;
    }

    /// <summary>
    /// With no ball the current target stays as it is, but the lock-on animation still plays.
    /// </summary>
    public void LockOn(BallCtrl ball = null)
    {
        if (ball)
        {
            target = ball;
        }
        animator.SetTrigger("Trigger_LockOn");
    }

    public void Unlock()
    {
        target = null;
        animator.SetTrigger("Trigger_Unlock");
    }
}
