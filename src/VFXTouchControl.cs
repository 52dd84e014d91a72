/*
 * Shows a short touch marker at a screen position, reusing five marker slots. ShowTouchVFX picks a
 * slot whose 0.3-second cooldown has run out, places its parent on the canvas and fires its
 * animator, while Update counts the cooldowns down. Start registers the first instance as the
 * singleton, gathers the child animators and images, then hides the object until ShowTouchVFX
 * reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
public class VFXTouchControl : MonoBehaviour
{
    private Animator[] animators;
    /// <summary>
    /// Seconds left before each slot is free again; these tick only while the object is active,
    /// because Update doesn't run otherwise.
    /// </summary>
    float[] vacent = new float[5];
    int iconNum;
    Canvas canvas;
    private static VFXTouchControl _instance;
    public static VFXTouchControl Instance
    {
        get
        {
            return _instance;
        }
    }
    Image[] touchMarks;
    private int spriteIndex = 0;
	private void Start ()
    {
        if (!_instance)
        {
            _instance = this;
        }
        animators = GetComponentsInChildren<Animator>();
        touchMarks = GetComponentsInChildren<Image>();
        canvas = GameObject.Find("ScreenUI_Canvas").GetComponent<Canvas>();
        gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update ()
    {
	    for(int i = 0; i < vacent.Length; i++)
        {
            if(vacent[i] > 0f)
            {
                vacent[i] -= Time.deltaTime;
            }
        }
	}

    public void ShowTouchVFX(Vector2 screenPos, int index)
    {
        gameObject.SetActive(true);
        ChangeSpriteIfNeed(index);
        // Takes the first slot whose cooldown has run out; each busy slot sets iconNum to 2 before
        // the loop moves on, so when all five are busy slot 2 is reused.
        for (int i = 0; i < vacent.Length; i++)
        {
            if(vacent[i] <= 0f)
            {
                iconNum = i;
                break;
            }
            else
            {
                iconNum = 2;
            }
        }
        Vector2 pos = screenPos;
        // Moves the origin from the screen's bottom-left corner to its centre and undoes canvas
        // scaling: a tap at (1160, 740) on a 1920×1080 screen with scale factor 2 gives (100,
        // 100).
        pos.x  = screenPos.x - Screen.width / 2f;
        pos.y = screenPos.y - Screen.height / 2f;
        pos /= canvas.scaleFactor;
        animators[iconNum].transform.parent.localPosition = pos;

        animators[iconNum].SetTrigger("Trigger_ShowTouchIcon");
        vacent[iconNum] = 0.3f;
    }

    public void ChangeSpriteIfNeed(int index)
    {
        // spriteIndex starts at 0, so asking for index 0 first leaves the authored sprites;
        // indexes other than 0 and 1 are stored but change no sprite.
        if (index == spriteIndex)
        {
            return;
        }
        spriteIndex = index;
       
        for(int i = 0; i < touchMarks.Length; i++ )
        {
            if(spriteIndex == 0)
            {
				touchMarks[i].sprite = AtlasManager.dictSprites["aura_ring"];
            }
            else if(spriteIndex == 1)
            {
				touchMarks[i].sprite= AtlasManager.dictSprites["TouchBan"];
            }
        }
    }

}
