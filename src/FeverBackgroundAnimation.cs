/*
 * Switches the background between its normal and fever looks as fever events fire, setting
 * Animator triggers and swapping the blue and red cat heads. While fever is on, Update flashes two
 * lights in turn. Start subscribes to the events and caches the lights, and OnDestroy
 * unsubscribes.
 */
using UnityEngine;

public class FeverBackgroundAnimation : MonoBehaviour {
    /// <summary>
    /// The handlers set this only when background_front exists, so Update uses light1 and light2
    /// only after Start has looked them up.
    /// </summary>
    private bool onFever = false;
    private Transform light1;
    private Transform light2;

	// Use this for initialization
	void Start () {
        EventManager.onFeverStart += OnFeverStart;
        EventManager.onFeverEnd += OnFeverEnd;

        if (transform.FindChild("background_front") != null)
        {
            light1 = transform.FindChild("background_front").FindChild("Light_1");
            light2 = transform.FindChild("background_front").FindChild("Light_2");
        }
	}

    void OnDestroy()
    {
        // Removing the handlers stops the events from calling into this destroyed component.
        EventManager.onFeverStart -= OnFeverStart;
        EventManager.onFeverEnd -= OnFeverEnd;
    }
	
	// Update is called once per frame
	void Update () {
        if (onFever)
        {
            // Parity of the floored value flips every 0.25 s; at 1.3 s, 5.2 floors to 5, odd, so
            // Light_2 shows.
            if(Mathf.FloorToInt(Time.time * 4.0f) % 2 == 0)
            {
                light1.gameObject.SetActive(true);
                light2.gameObject.SetActive(false);
            }
            else {
                light1.gameObject.SetActive(false);
                light2.gameObject.SetActive(true);
            }
        }

    }

    void OnFeverStart()
    {
        GetComponent<Animator>().SetTrigger("Trigger_FeverStart");
        Transform background_front = transform.FindChild("background_front");
        if (background_front != null)
        {
            background_front.FindChild("cat_head_blue").gameObject.SetActive(false);
            background_front.FindChild("cat_head_red").gameObject.SetActive(true);
            onFever = true;
        }
        
    }

    void OnFeverEnd()
    {
        // The Animator trigger fires even when background_front is missing.
        GetComponent<Animator>().SetTrigger("Trigger_FeverEnd");
        Transform background_front = transform.FindChild("background_front");
        if (background_front != null)
        {
            background_front.FindChild("cat_head_blue").gameObject.SetActive(true);
            background_front.FindChild("cat_head_red").gameObject.SetActive(false);
            onFever = false;
        }
        
    }
}
