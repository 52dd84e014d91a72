using UnityEngine;

/// <summary>
/// This class manages lifecycle of haste item.
/// </summary>
public class DIHaste : DropItemBase
{
    public float speedUpRat = 2f;
    public float speedUpTime = 10f;

    /// <summary>
    /// Effect is activated after used.
    /// </summary>
    public override void UseItem()
    {
        base.UseItem();

        // Character id 3 gets double duration, so 10 seconds becomes 20.
        if (Game.instance.playerData.catId == 3)
        {
            // This multiplies the field itself, so a second UseItem on the same component would
            // give 40 seconds.
            speedUpTime *= 2f;
        }
        PlayerCtrl.Instance.ApplySpdBuff(speedUpRat, speedUpTime);
        FieldUIManager.Instance.AddItemLabel(base.transform.position, speedUpRat, DamageType.itemHaste);
    }
}
