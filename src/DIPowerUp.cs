/*
 * Grants the player a timed attack buff when used and shows a power-up label, and character id 3
 * gets twice the duration.
 */
using UnityEngine;

public class DIPowerUp : DropItemBase
{
    public float atkToAdd = 0.5f;
    public float lastingTime = 10f;

    /// <summary>
    /// Effect is activated after used.
    /// </summary>
    public override void UseItem()
    {
        base.UseItem();
        if (Game.instance.playerData.catId == 3)
        {
            lastingTime *= 2f;
        }
        PlayerCtrl.Instance.ApplyAtkBuff(lastingTime, atkToAdd);
        FieldUIManager.Instance.AddItemLabel(base.transform.position, 0f, DamageType.itemPowerUp);
    }
}
