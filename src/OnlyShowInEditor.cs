/*
 * Removes its own game object as soon as Awake runs.
 */
using UnityEngine;

public class OnlyShowInEditor : MonoBehaviour {

	void Awake () {
        Destroy(gameObject);
	}
}
