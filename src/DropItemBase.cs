using UnityEngine;
using System.Collections;

/// <summary>
/// Base class for Item lifecycle.
/// </summary>
public class DropItemBase : MonoBehaviour
{
	public RARITY rarity { get; set; }
	public GRADE grade { get; set; }

	protected STATE _state;

    public enum RARITY
    {
        S,
        A,
        B,
        C,
    }

    public enum GRADE
    {
        NONE,
        SMALL,
        MIDDLE,
        BIG,
    }

    public enum STATE
    {
        CREATION,
        ACTIVE,
        DISPEARING,
    }
    /// <summary>
    /// Initialization.
    /// </summary>
    void Start()
    {
        // Every item starts at rarity C and grade NONE, so values set before Start are
        // overwritten.
        _state = STATE.CREATION;
        rarity = RARITY.C;
        grade = GRADE.NONE;
    }

    /// <summary>
    /// Frame updating method.
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// Virtual method whose behavior is different per each item. 
    /// </summary>
    protected virtual void OnUpdateActive()
    {
    }

    /// <summary>
    /// This method destroys this Item.
    /// </summary>
    protected virtual void DestroyItem()
    {
        // The whole item GameObject is destroyed immediately, not at the end of the frame.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Effect is activated after used.
    /// </summary>
    public virtual void UseItem()
    {
        // The hint shows only while the WhiteSoul tutorial is not yet done; the screen position is
        // taken now, before the item is removed.
        if (!Game.instance.playerData.tutorialDone[(int)TutorialType.WhiteSoul])
        {
            Vector2 pos2d = Camera.main.WorldToScreenPoint(transform.position);
            StartCoroutine(TutorialCorutine(1f, pos2d));
        }
    }
    IEnumerator TutorialCorutine(float delay, Vector2 pos2d)
    {
        // The hint waits one second after pickup.
        yield return new WaitForSeconds(delay);
        TutorialManager.Instance.ShowTutorial(pos2d, (int)TutorialType.WhiteSoul);
    }
}
