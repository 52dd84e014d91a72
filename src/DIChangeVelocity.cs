using UnityEngine;

/// <summary>
/// This class manages lifecycle of change velocity item.
/// </summary>
public class DIChangeVelocity : DropItemBase
{
    /// <summary>
    /// Total time so far.
    /// </summary>
    float _totalTime = 0f;

    /// <summary>
    /// Attribute flag which means Item effect is activated.
    /// </summary>
    bool _isEnable = false;

    /// <summary>
    /// Effective duration of this item.
    /// </summary>
    float _lastingTime = 3f;
    public float lastingTime
    { 
        get
        {
            return _lastingTime;
        }
        set
        {
            _lastingTime = value;
        }
    }

    /// <summary>
    /// Velocity factor
    /// </summary>
    float _factor = 2f;
    public float factor
    {
        get
        {
            return _factor;
        }
        set
        {
            _factor = value;
        }
    }

    /// <summary>
    /// Frame updating method.
    /// </summary>
    void Update()
    {
        if (!_isEnable)
        {
            return;
        }
        // Elapsed time only counts after UseItem; with lastingTime 3 the boost is undone on the
        // first frame where the total reaches 3 seconds.
        _totalTime += Time.deltaTime;
        if (_totalTime >= _lastingTime)
        {
            // Clearing the flag first makes sure the undo call runs once, even if the component
            // lingers until the end of the frame.
            _isEnable = false;
            BallCtrl ctrl = gameObject.GetComponent<BallCtrl>();
            if (ctrl != null)
            {
                ctrl.executeSkillChangeVelocity(false, _factor);
            }
            // Only this component is removed, not the GameObject it sits on.
            Object.Destroy(this);
        }
    }

    /// <summary>
    /// Effect is Activated after use.
    /// </summary>
    public override void UseItem()
    {
        _isEnable = true;
        BallCtrl ctrl = gameObject.GetComponent<BallCtrl>();
        if (ctrl != null)
        {
            ctrl.executeSkillChangeVelocity(true, _factor);
        }
    }
}
