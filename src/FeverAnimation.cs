/*
 * On each fever start, fires TRIGGER_FEVER on this object's Animator and plays the fever3 sound
 * effect.
 */
using UnityEngine;

public class FeverAnimation : MonoBehaviour
{
    private void Start()
    {
        EventManager.onFeverStart += OnFeverStart;
    }

    void OnDestroy()
    {
        EventManager.onFeverStart -= OnFeverStart;
    }

    public void OnFeverStart()
    {
       GetComponent<Animator>().SetTrigger("TRIGGER_FEVER");
        AudioManager.Instance.PlaySfx("fever3");
    }
}
