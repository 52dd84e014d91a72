using UnityEngine;

/// <summary>
/// This class manages lifecycle of Fever item.
/// </summary>
public class DIFever : DropItemBase
{
    /// <summary>
    /// Constructor.
    /// </summary>
    public DIFever()
    {

    }

    /// <summary>
    /// Effect is Activated after use.
    /// </summary>
    public override void UseItem()
    {
        base.UseItem();
        // Fever rises by a fixed 30 no matter which character collects the item.
        FeverIndicator.Instance.FeverChange(30f);
        FieldUIManager.Instance.AddItemLabel(base.transform.position, 0f, DamageType.itemFever);
    }
}
