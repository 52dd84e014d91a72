using UnityEngine;

public class AdjustRenderingOrder : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Renderer r = GetComponent<Renderer>();
		r.sortingOrder = -2;
	}
}
