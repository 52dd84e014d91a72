/*
 * Spawns powerup ball prefabs under four slot children for a share scene. Awake caches the
 * children Catball1 to Catball4, and SetCatBalls later turns each ball ID into a prefab path under
 * Prefabs/Ball/powerup and instantiates it. The first ID fills slots 1 and 3 and the second fills
 * slots 2 and 4, so Awake must run before SetCatBalls.
 */
using UnityEngine;

public class ShareSceneCatballControl : MonoBehaviour {
    /// <summary>
    /// Slots 1 and 3 always show the first ball, and slots 2 and 4 show the second.
    /// </summary>
    private Transform ball1;
    private Transform ball2;
    private Transform ball3;
    private Transform ball4;

	void Awake () {
        ball1 = transform.FindChild("Catball1");
        ball2 = transform.FindChild("Catball2");
        ball3 = transform.FindChild("Catball3");
        ball4 = transform.FindChild("Catball4");
	}

    /// <summary>
    /// IDs 0 to 7 each select one prefab, so an ID of 4 loads Prefabs/Ball/powerup/RocketBall.
    /// Passing -1 as ballID2 leaves slots 2 and 4 empty.
    /// </summary>
    public void SetCatBalls(int ballID1, int ballID2)
    {
        string ball1Path = "Prefabs/Ball/powerup/";
        string ball2Path = "Prefabs/Ball/powerup/";
        switch (ballID1)
        {
            case 0:
                ball1Path += "Ball";
                break;
            case 1:
                ball1Path += "BombBall";
                break;
            case 6:
                ball1Path += "MagnetBall";
                break;
            case 2:
                ball1Path += "SlowBall";
                break;
            case 5:
                ball1Path += "FairyBall";
                break;
            case 4:
                ball1Path += "RocketBall";
                break;
            case 7:
                ball1Path += "FighterBall";
                break;
            case 3:
                ball1Path += "DrillBall";
                break;
        }
        switch (ballID2)
        {
            case 0:
                ball2Path += "Ball";
                break;
            case 1:
                ball2Path += "BombBall";
                break;
            case 6:
                ball2Path += "MagnetBall";
                break;
            case 2:
                ball2Path += "SlowBall";
                break;
            case 5:
                ball2Path += "FairyBall";
                break;
            case 4:
                ball2Path += "RocketBall";
                break;
            case 7:
                ball2Path += "FighterBall";
                break;
            case 3:
                ball2Path += "DrillBall";
                break;
        }
        // Each copy is parented to its slot and its local scale is reset to one, so it takes the
        // slot's size rather than the scale it was spawned with.
        GameObject ballObj1 = Instantiate(Resources.Load(ball1Path), ball1.position, ball1.rotation) as GameObject;
        ballObj1.transform.SetParent(ball1);
        ballObj1.transform.localScale = Vector3.one;
        GameObject ballObj3 = Instantiate(Resources.Load(ball1Path), ball3.position, ball3.rotation) as GameObject;
        ballObj3.transform.SetParent(ball3);
        ballObj3.transform.localScale = Vector3.one;
        // -1 means only one ball is shown, so the second path is never loaded.
        if (ballID2 != -1)
        {
            GameObject ballObj2 = Instantiate(Resources.Load(ball2Path), ball2.position, ball2.rotation) as GameObject;
            ballObj2.transform.SetParent(ball2);
            ballObj2.transform.localScale = Vector3.one;
            GameObject ballObj4 = Instantiate(Resources.Load(ball2Path), ball4.position, ball4.rotation) as GameObject;
            ballObj4.transform.SetParent(ball4);
            ballObj4.transform.localScale = Vector3.one;
        }
    }
}
