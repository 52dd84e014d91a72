/*
 * Click handlers for menu buttons that change scenes through SceneManager.Instance; the cat
 * handlers first store a cat id in SquaishPersistence and then load the upgrade scene. A cooldown
 * counter, run down each frame in Update and clamped at zero, gates the campaign, stage and home
 * handlers, which change scene only while it is exactly zero.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour {

    private float clickCoolDown=0f;

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
        if (clickCoolDown > 0) {
            // Subtracts Time.timeScale rather than elapsed time, so the cooldown does not run down
            // while timeScale is 0.
            clickCoolDown -= Time.timeScale;
            if (clickCoolDown < 0) {
                clickCoolDown = 0;
            }
        }
    }

    public void ChangeSceneAndDisableClick(string sceneName){
        if (clickCoolDown == 0) {
            SceneManager.Instance.ChangeScene(sceneName);
        }
    }

    public void OnClick_Compaign(){
        ChangeSceneAndDisableClick ("StageSelectScene");
    }

    public void OnClick_Upgrade(){
    }

    public void OnClick_Stage02(){
        ChangeSceneAndDisableClick ("GameScene");
    }

    public void OnClick_BackToHome() {
        ChangeSceneAndDisableClick ("HomeScene");
    }

    public void OnClick_BackToUpgrade(){
    }

	public void OnClick_CatSelect(){
	}

	public void OnClick_SelectDummyCat01(){
        // These four handlers skip the cooldown check and change scene at once.
        SquaishPersistence.Instance.SetSelectCatId(1);
        SceneManager.Instance.ChangeScene("UpgradeScene");
	}

    public void OnClick_SelectDummyCat02()
    {
        SquaishPersistence.Instance.SetSelectCatId(2);
        SceneManager.Instance.ChangeScene("UpgradeScene");
    }
    public void OnClick_SelectDummyCat03()
    {
        SquaishPersistence.Instance.SetSelectCatId(3);
        SceneManager.Instance.ChangeScene("UpgradeScene");
    }
    public void OnClick_SelectDummyCat04()
    {
        SquaishPersistence.Instance.SetSelectCatId(4);
        SceneManager.Instance.ChangeScene("UpgradeScene");
    }
}
