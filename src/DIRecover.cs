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

        // The heal is applied before doubling, so for character id 3 only the label shows twice
        // the amount.
        int recovedPoint = PlayerCtrl.Instance.Heal(hpPercentageToAdd, false);
        if (Game.instance.playerData.catId == 3)
        {
            recovedPoint *= 2;
        }
        FieldUIManager.Instance.AddItemLabel(base.transform.position, recovedPoint, DamageType.itemRecover);
	}
}
