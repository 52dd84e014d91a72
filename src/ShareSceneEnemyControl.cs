/*
 * Places still copies of two enemy prefabs under the children Enemy1 and Enemy2 for a share scene,
 * then gives them share-scene animator controllers. SetEnemy adjusts the names, loads
 * Prefabs/enemy/<name>, disables EnemyBase and EnemyAIBase so the copies stay inert, and stops
 * their particle systems. It then passes the adjusted names to SetAnimation. Awake must run first
 * so that both slot transforms exist.
 */
using UnityEngine;

public class ShareSceneEnemyControl : MonoBehaviour {
    private Transform enemy1;
    private Transform enemy2;
    /// <summary>
    /// These fields hold the controllers and animators from the most recent SetAnimation call.
    /// </summary>
    private RuntimeAnimatorController animControl1;
    private RuntimeAnimatorController animControl2;
    private Animator enemyAnimator1;
    private Animator enemyAnimator2;

	void Awake () {
        enemy1 = transform.FindChild("Enemy1");
        enemy2 = transform.FindChild("Enemy2");
	}

    public void SetEnemy(string enemy1Name, string enemy2Name)
    {
        // A name ending in Boss loses those four letters, so enemyRobotBoss becomes enemyRobot.
        // enemyBossUFO does not end in Boss, so for the first enemy it is mapped to the little UFO
        // prefab instead.
        if (enemy1Name.EndsWith("Boss"))
            enemy1Name = enemy1Name.Substring(0, enemy1Name.Length - 4);
        else if (enemy1Name == "enemyBossUFO")
            enemy1Name = "enemyLittleUFO";

        // The second enemy has no UFO mapping, so a BossUFO name keeps its full prefab and gets
        // the extra hiding step below.
        if (enemy2Name.EndsWith("Boss"))
            enemy2Name = enemy2Name.Substring(0, enemy2Name.Length - 4);


        string path1 = "Prefabs/enemy/" + enemy1Name;
        string path2 = "Prefabs/enemy/" + enemy2Name;
        GameObject enemyObj1 = Instantiate(Resources.Load(path1), enemy1.position, enemy1.rotation) as GameObject;
        enemyObj1.transform.SetParent(enemy1);
        enemyObj1.transform.localScale = Vector3.one;
        // With both behaviours disabled, the copy does not move or act and only shows its model.
        enemyObj1.GetComponent<EnemyBase>().enabled = false;
        enemyObj1.GetComponent<EnemyAIBase>().enabled = false;
        foreach (ParticleSystem ps in enemyObj1.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Stop();
        }
        GameObject enemyObj2 = Instantiate(Resources.Load(path2), enemy2.position, enemy2.rotation) as GameObject;
        enemyObj2.transform.SetParent(enemy2);
        enemyObj2.transform.localScale = Vector3.one;
        enemyObj2.GetComponent<EnemyBase>().enabled = false;
        enemyObj2.GetComponent<EnemyAIBase>().enabled = false;
        // On the boss UFO copy, this turns off the four blackcatUfo models and the aOnlyGrp group
        // under model.
        if (enemy2Name.Contains("BossUFO"))
        {
            enemyObj2.transform.FindChild("model/blackcatUfo1").gameObject.SetActive(false);
            enemyObj2.transform.FindChild("model/blackcatUfo2").gameObject.SetActive(false);
            enemyObj2.transform.FindChild("model/blackcatUfo3").gameObject.SetActive(false);
            enemyObj2.transform.FindChild("model/blackcatUfo4").gameObject.SetActive(false);
            enemyObj2.transform.FindChild("model/ufoBoss:ufoBoss/ufoBoss:aOnlyGrp").gameObject.SetActive(false);
        }
        foreach (ParticleSystem ps in enemyObj2.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Stop();
        }
        SetAnimation(enemy1Name, enemy2Name);
    }

    /// <summary>
    /// The controller is chosen from ShareAnimation by the first matching substring, checked in the
    /// order Armor, Robot, LittleUFO, Black. Slot 1 uses the variants ending in 1 and slot 2 those
    /// ending in 2, and only slot 2 has a BossUFO case.
    /// </summary>
    public void SetAnimation(string enemy1Name, string enemy2Name)
    {
        string path1 = "ShareAnimation/";
        if (enemy1Name.Contains("Armor"))
        {
            path1 += "TankEnemyControl1";
        }
        else if (enemy1Name.Contains("Robot"))
        {
            path1 += "RobotEnemyControl1";
        }
        else if (enemy1Name.Contains("LittleUFO"))
        {
            path1 += "UFOEnemyControl1";
        }
        else if (enemy1Name.Contains("Black"))
        {
            path1 += "BlackCatEnemyControl1";
        }
        // The Animator is found on the model child of each slot's first child, which is the copy
        // that SetEnemy parented there.
        enemyAnimator1 = enemy1.GetChild(0).FindChild("model").GetComponent<Animator>();
        animControl1 = Resources.Load(path1) as RuntimeAnimatorController;
        enemyAnimator1.runtimeAnimatorController = animControl1;

        string path2 = "ShareAnimation/";
        if (enemy2Name.Contains("Armor"))
        {
            path2 += "TankEnemyControl2";
        }
        else if (enemy2Name.Contains("Robot"))
        {
            path2 += "RobotEnemyControl2";
        }
        else if (enemy2Name.Contains("LittleUFO"))
        {
            path2 += "UFOEnemyControl2";
        }
        else if (enemy2Name.Contains("Black"))
        {
            path2 += "BlackCatEnemyControl2";
        }
        else if (enemy2Name.Contains("BossUFO"))
        {
            path2 += "BossUFOEnemyControl2";
        }
        enemyAnimator2 = enemy2.GetChild(0).FindChild("model").GetComponent<Animator>();
        animControl2 = Resources.Load(path2) as RuntimeAnimatorController;
        enemyAnimator2.runtimeAnimatorController = animControl2;
    }

}
