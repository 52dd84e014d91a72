/*
 * Full-screen processing overlay kept as a singleton. Awake registers the instance and hides it.
 * Show and ShowTransparentProcessing refresh the localised text and then activate the overlay.
 * Show uses a dark translucent background with the text visible; the transparent version uses an
 * invisible background with the text hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcessingPanel : MonoBehaviour {

    private static ProcessingPanel _instance = null;
    public static ProcessingPanel instance {
        get {
            return _instance;
        }
    }

    // Use this for initialization
    void Awake () {
        _instance = this;
        // Hidden in Awake, so Start first runs when the panel is activated for the first time.
        Hide ();
    }

    void Start ()
    {
        InitPanelProcessing ();
    }
        
    // Update is called once per frame
    void Update () {
    }

    /// ------------------------
    /// パブリックメソッド
    /// 
    /// ------------------------

    // 他システム処理中（画面ブロック）表示の透明表示を表示する.
    public void ShowTransparentProcessing ()
    {
        InitPanelProcessing ();
        Color backGroundColor = new Color (0f, 0f, 0f, 0f);
        GetComponent<Image> ().color = backGroundColor;
        transform.FindChild ("Text").gameObject.SetActive (false);
        transform.gameObject.SetActive (true);
    }

    // 他システム処理中（画面ブロック）表示の透明表示を非表示.
    public void HideTransparentProcessing ()
    {
        // The text is turned back on before hiding, so it is visible again the next time the panel
        // is activated.
        transform.FindChild ("Text").gameObject.SetActive (true);
        transform.gameObject.SetActive (false);
    }

    public void InitPanelProcessing ()
    {
        transform.FindChild ("Text").GetComponent<Text>().text = LocalizationManager.dictionary ["processing"];
    }

    // 他システム処理中（画面ブロック）表示を表示する.
    public void Show ()
    {
        InitPanelProcessing ();
        // An alpha of 198/255 gives black at about 78 percent opacity.
        Color backGroundColor = new Color (0f, 0f, 0f, 198f / 255f);
        GetComponent<Image> ().color = backGroundColor;
        transform.FindChild ("Text").gameObject.SetActive (true);
        transform.gameObject.SetActive (true);
    }

    public void Hide ()
    {
        transform.gameObject.SetActive(false);
    }
}
