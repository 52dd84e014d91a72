/*
 * Moves a soul along a Bezier path from where it stands to a fixed target point over one second.
 * It then adds its soul count to the soul indicator, stops particle emission and destroys itself a
 * second later. Play must be called before the first Update, because Update uses the transform
 * cache and the path that Initiate sets.
 */
using UnityEngine;
using System.Collections;

public class SoulMotion : MonoBehaviour
{
    public int soulNum;

    private Transform tr;
    private Transform trShadow;
    private Bezier bezierPath;
    private Vector3 targetPos = new Vector3(-41.6f, 14.6f, 56.8f);
    private float flyTime = 1f;
    private float normalTimeDelta = 0f;
    private float normalTime = 0f;

    private bool addedFlag = false;

    /// <summary>
    /// 초기화.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// 초기화 호출 함수.
    /// </summary>
    public void Play(int soul)
    {
        Initiate(soul);
    }

    private void Initiate(int pSoul)
    {
        tr = transform;

        soulNum = pSoul;

        Vector3 controlPoint = tr.position;
        controlPoint.x += 30;
        controlPoint.y += 10;

        Vector3 controlPoint2 = targetPos;
        controlPoint2.x += 50;

        // Create bezier path
        bezierPath = new Bezier();
        bezierPath.CreatePath(tr.position, controlPoint, controlPoint2, targetPos);

        normalTime = 0f;     // 이동 곡선 시간 초기화. 0 - 처음 위치, 1 - 끝 위치
    }

    void Update()
    {
        if (!addedFlag)
        {
            SoulFly();
        }
    }

    void SoulFly()
    {
        normalTime += Time.deltaTime / flyTime;
        tr.position = bezierPath.BezierPathCalculation(normalTime);
        // The flight finishes at 0.99 rather than 1, and addedFlag then stops Update from moving
        // the soul or adding it again.
        if (normalTime >= 0.99f)
        {
            AddSoul();
        }
    }

    private void AddSoul()
    {
        addedFlag = true;
        SoulIndicator.Instance.AddTargetNumber(soulNum);
        StartCoroutine(DestroyLittleSoulCoroutine());
    }
    IEnumerator DestroyLittleSoulCoroutine()
    {
        // Stops new particles on this object and its child system so that the existing ones can
        // fade during the one-second wait.
        particleSystem.enableEmission = false;
        GetComponentInChildren<ParticleSystem>().enableEmission = false;
        yield return new WaitForSeconds(1.0f);
        DestroyImmediate(gameObject);
    }
}
