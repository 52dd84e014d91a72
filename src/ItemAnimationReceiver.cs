using UnityEngine;
using System.Collections;

/// <summary>
/// Class to manage animation event about Item use.
/// </summary>
public class ItemAnimationReceiver : MonoBehaviour
{
    /// <summary>
    /// VFX are activated after delay.
    /// </summary>
    void SpawnItemVFX()
    {
        // The item effect starts right away and the VFX turn on 0.1 seconds later.
        UseItem();
        AudioManager.Instance.PlaySfx("item_get_demo3", 0.4f);
        StartCoroutine(OnTimeActivate());
    }

    /// <summary>
    /// Before destroyed, enable Item's effect.
    /// </summary>
    void UseItem()
    {
        // SendMessage calls UseItem on every component of the parent, including each DropItemBase
        // subclass.
        transform.parent.SendMessage("UseItem");
        StartCoroutine(OnTimeDestory());
    }

    /// <summary>
    /// activate item object on time.
    /// </summary>
    /// <returns></returns>
    IEnumerator OnTimeActivate()
    {
        yield return new WaitForSeconds(0.1f);
        transform.FindChild("VFX_Item").gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivate item object on time.
    /// </summary>
    /// <returns></returns>
    IEnumerator OnTimeDestory()
    {
        yield return new WaitForSeconds(1f);
        // The shadow hides after 1 second, and the parent is destroyed 2 seconds after that, 3
        // seconds after pickup.
        transform.parent.FindChild("shadowsprite").renderer.enabled = false;
        yield return new WaitForSeconds(2f);
        DestroyImmediate(transform.parent.gameObject);
    }
}
