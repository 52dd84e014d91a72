/*
 * Keeps one Image that survives scene loads and fades its alpha toward 0 or 1. BeginFade sets the
 * direction, Update moves alpha by fadeSpeed per second and stops at the bound, and each level
 * load starts a fade out.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFading : MonoBehaviour {
    public float fadeSpeed = 10;
    float alpha = 1;
    int fadeDir = -1;
    static PanelFading _instance = null;
    public static PanelFading Instance { get { return _instance; } }
    void Awake()
    {
        // A later copy destroys itself, so Instance keeps returning the first one.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        _instance = this;
    }
	void Update () {
        if (fadeDir == 0)
            return;
        gameObject.GetComponent<Image>().enabled = true;
        alpha += fadeDir * fadeSpeed * Time.deltaTime;
        alpha = Mathf.Clamp01(alpha);
        gameObject.GetComponent<Image>().color = new Color(gameObject.GetComponent<Image>().color.r, gameObject.GetComponent<Image>().color.g, gameObject.GetComponent<Image>().color.b, alpha);
        if (fadeDir < 0 && alpha <= 0)
        {
            fadeDir = 0;
            // The Image is hidden only once it is fully transparent.
            gameObject.GetComponent<Image>().enabled = false;
        }
        else if (fadeDir > 0 && alpha >= 1)
        {
            fadeDir = 0;
        }
    }

    public float BeginFade(int direction)
    {
        fadeDir = direction;
        // Seconds for a full fade, e.g. direction 1 with fadeSpeed 10 gives 0.1.
        return Mathf.Abs(direction) / fadeSpeed;
    }
    void OnLevelWasLoaded()
    {
        BeginFade(-1);
    }
    public void SetAlpha(float alpha)
    {
        this.alpha = alpha;
    }
}
