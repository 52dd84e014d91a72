/*
 * Drives a clone spawned by the black cat's skill; its own Skill drops a dummy cat 7 units in
 * front of it, unless the stage already holds maxEnemyNumOnField enemies. On wave 4, while
 * tutorial 1 is pending, Start speeds up clones with id 1 and 2 after saving their original
 * values. Coroutines then show tutorial pointers and put the saved values back 1 s after each
 * pointer. Clone id 1 also triggers tutorials 11 and 10 when it fires on wave 4.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyBlackCatClone : EnemyBlackCat
{
    public GameObject DummySkillVFXPrefab;
    private float originChargeTime;
    private float originRotateSpeed;
    private float originBulletSpeed;
    private bool shouldBeRestored;
    
    protected override void Awake()
    {
        base.Awake();
        // Clones start with their capsule collider turned off.
        GetComponent<CapsuleCollider>().enabled = false;
    }
	
	/// <summary>
	/// Snapshot taken before the tutorial overrides. shouldBeRestored keeps RestorePrefabValues
	/// from writing back the zeroed fields when nothing was stored.
	/// </summary>
	void StorePrefabValues() {
		shouldBeRestored = true;
		originChargeTime = ATTACK_CHARGE_TIME;
		originRotateSpeed = RotateSpeed;
		originBulletSpeed = bulletSpeed;
	}
	
	void RestorePrefabValues() {
		if (shouldBeRestored) {
			ATTACK_CHARGE_TIME = originChargeTime;
			RotateSpeed = originRotateSpeed;
			bulletSpeed = originBulletSpeed;
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
        // Clone id 2 gets a 1.2 s charge and clone id 1 a 0.1 s charge, so id 1 fires almost at
        // once. Both turn fast, attack with no AI wait and fire bullets at speed 30.
        if (StageManager.Instance.waveCnt == 4 && id == 2 && Game.instance.playerData.tutorialDone[1] == false) { //add clone tutorial
			StorePrefabValues();
            ATTACK_CHARGE_TIME = 1.2f;
            RotateSpeed = 500.0f;
            GetComponent<EnemyAIBlackCatClone>().setWaitTime (0f);
            GetComponent<EnemyAIBlackCatClone>().ForceToAttack();
			bulletSpeed = 30;
        }
		if (StageManager.Instance.waveCnt == 4 && id == 1 && Game.instance.playerData.tutorialDone[1] == false) {
			StorePrefabValues();
            ATTACK_CHARGE_TIME = 0.1f;
            RotateSpeed = 500.0f;
            GetComponent<EnemyAIBlackCatClone>().setWaitTime (0f);
            GetComponent<EnemyAIBlackCatClone>().ForceToAttack();
			bulletSpeed = 30;
		}
		if (StageManager.Instance.waveCnt == 4 && id == 2 && Game.instance.playerData.tutorialDone[1] == false) {
			// The tutorial 1 pointer appears 2.35 s after Start at the clone's starting position
			// projected to the screen, not at where the clone is by then.
			StartCoroutine(Tutorial1Corutine(2.35f, transform.position));
		}
	}
	
	IEnumerator Tutorial1Corutine (float delay, Vector3 pos) {
		yield return new WaitForSeconds(delay);
		var pos2d = (Vector2)Camera.main.WorldToScreenPoint(pos);
        TutorialManager.Instance.ShowTutorial(pos2d, 1);
        yield return new WaitForSeconds(1.0f);
		RestorePrefabValues();
	}
	
    public override void Skill()
    {
        // The count comes from GetEnemyListNum(false, true); at or above the cap, no dummy is
        // created.
        if (StageManager.Instance.GetEnemyListNum(false, true) >= maxEnemyNumOnField)
            return;
        
        // Appear to darkness
        Vector3 pos = this.transform.position + this.transform.forward * 7.0f;

        GameObject dummy = StageManager.Instance.CreateEnemy(0, "enemyBlackCatDummy", pos, Quaternion.identity, 0, 1, this.level, (int)this.bulletSpeed);
        if (dummy)
        {
            Vector3 vfxPos = GetVFXPosition(dummy.transform);
            vfxPos.z -= 2.0f;
            DummySkillVFXPrefab.Spawn(vfxPos, Quaternion.LookRotation(this.transform.forward));
            // The dummy shares this clone's rect number, so both count as the same WayFinder slot.
            dummy.GetComponent<WayFinder>().rectNum = this.GetComponent<WayFinder>().rectNum;
        }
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
    
    public override void GenerateAttackBullet(int id)
    {
        Vector3 bulletPos = GetBulletPosition(this.transform);
        GameObject bullet = bullet01Prefab.Spawn(bulletPos, Quaternion.LookRotation((PlayerCtrl.Instance.transform.position - this.transform.position).normalized));
        EnemyBulletBase bulletComp = bullet.GetComponent<EnemyBulletBase>();
        bulletComp.SetParentEnemy(this);
        bulletComp.speed = bulletSpeed;

        StageManager.Instance.bulletList.Add(bullet);
		// Only clone id 1, on wave 4, with tutorial 11 pending: the pointer follows the bullet
		// after 0.8 s, tutorial 10 appears after 2.8 s, and the AI waits 2 s before its next
		// action.
		if (this.id == 1 && StageManager.Instance.waveCnt == 4 && Game.instance.playerData.tutorialDone[11] == false) {
			StartCoroutine(Tutorial11Corutine(0.8f, bullet));
            StartCoroutine(Tutorial10Corutine(2.8f));
            
			GetComponent<EnemyAIBlackCatClone>().setWaitTime (2f);
		}
    }
	
	IEnumerator Tutorial11Corutine (float delay, GameObject bullet) {
		yield return new WaitForSeconds(delay);
        Vector3 target = bullet.transform.position;
        // The pointer target is 2 units to the left (-x) of the bullet's position at that moment.
        target.x -= 2.0f;
        var pos2d = (Vector2)Camera.main.WorldToScreenPoint(target);
        TutorialManager.Instance.ShowTutorial(pos2d, 11);
        yield return new WaitForSeconds(1.0f);
		RestorePrefabValues();
	}
    
    IEnumerator Tutorial10Corutine(float delay)
    {
        yield return new WaitForSeconds(delay);
		TutorialManager.Instance.ShowTutorialWithoutTarget(10, false);
    }
	
	IEnumerator Tutorial2Corutine (float delay, GameObject bullet) {
        // Ends at once when no second ball is set. If the bullet is gone after 1.3 s, tutorial 3
        // is marked done and saved instead of being shown.
        if (Game.instance.playerData.secondBallId == -1)
        {
            yield break;
        }
        
		yield return new WaitForSeconds(delay);
        var posT = (Vector2)Camera.main.WorldToScreenPoint(bullet.transform.position);
        TutorialManager.Instance.ShowTutorial(posT, 2);
        yield return new WaitForSeconds(1.3f);
        if (bullet != null)
        {
            var pos = (Vector2)Camera.main.WorldToScreenPoint(bullet.transform.position);
            TutorialManager.Instance.ShowTutorial(pos, 3);
        }
        else
        {
            Game.instance.playerData.tutorialDone[3] = true;
            Game.instance.saveLocalUserData();
        }
		yield return new WaitForSeconds(0.5f);
		TutorialManager.Instance.ShowTutorialWithoutTarget(10, false);
	}
}
