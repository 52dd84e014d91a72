/*
 * Drives a decoy black cat that has no skill. On death, its VFX is placed 5 units from its root
 * toward the camera, measured from the chest bone, and raised 5 units.
 */
using UnityEngine;

public class EnemyBlackCatDummy : EnemyBlackCat
{
    public override void Skill()
    {
        // dummy
    }

    protected override void PlayDieEffect()
    {
        Transform chest = transform.Find("model/hip/spine/chest");
        Vector3 vecDist = Camera.main.transform.position - chest.position;
            
        vecDist = vecDist.normalized * 5;
        vecDist += transform.position;
        vecDist.y += 5.0f;
            
        DieVFXPrefab.Spawn(vecDist, Quaternion.identity);
    }
}
