using UnityEngine;

/// <summary>
/// This class manages lifecycle of recover item.
/// </summary>
public class DIRecover : DropItemBase
{
	public float hpPercentageToAdd = 0.1f;

	/// <summary>
	/// Effect is activated after used.
	/// </summary>
	public override void UseItem ()
    {
        base.UseItem();

        // Character id 3 gets the heal twice, and the label shows the sum.
        int recovedPoint = PlayerCtrl.Instance.Heal(hpPercentageToAdd, false);
        if (Game.instance.playerData.catId == 3)
        {
            recovedPoint += PlayerCtrl.Instance.Heal(hpPercentageToAdd, false);
        }
        FieldUIManager.Instance.AddItemLabel(base.transform.position, recovedPoint, DamageType.itemRecover);
	}
}
