using UnityEngine;

/// <summary>
/// This class manages lifecycle of Sp item.
/// </summary>
public class DISp : DropItemBase
{
    public float spToAdd = 50f;

    /// <summary>
    /// Effect is Activated after use.
    /// </summary>
    public override void UseItem()
    {
        base.UseItem();
        // Character id 3 gets double points, so 50 becomes 100; the field keeps the doubled value
        // afterwards.
        if (Game.instance.playerData.catId == 3)
        {
            spToAdd *= 2f;
        }
        PlayerCtrl.Instance.AddSp(spToAdd);
        FieldUIManager.Instance.AddItemLabel(base.transform.position, 0f, DamageType.itemSkillPoint);
    }
}
