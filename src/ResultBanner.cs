/*
 * Shows one result banner at a time for a win, loss or time-out, pairing each entry of
 * typeOfObjects with the object at the same index in showObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultBanner : MonoBehaviour {
#region serializable values
    public enum ShowType {
        Win,
        Lose,
        TimeOut
    }
    public List<GameObject> showObjects;
	public List<ShowType> typeOfObjects;
#endregion
#region private values
    private static ResultBanner _instance = null;
    public static ResultBanner Instance{get{return _instance;}}

	Dictionary<ShowType, GameObject> dictShowObject;
	bool isShowing;
#endregion
#region life cycles
	void Awake(){
		_instance = this;
	}

	void Start () {
		dictShowObject = new Dictionary<ShowType, GameObject>();
		for (int i = 0; i< showObjects.Count; i++) {
			// typeOfObjects needs at least as many entries as showObjects, and a repeated type
			// keeps the last object.
			dictShowObject[typeOfObjects[i]] = showObjects[i];
		}

		Hide();
	}

	void Update () {
	
	}
#endregion

	public bool IsShowing{ get{return isShowing;}}

#region public methods
	public void Show(ShowType showType){
		// Every banner is hidden first, so only the chosen one stays up. Its WinLoseLetters, if it
		// has one, is shown with 0.5.
		Hide ();
		dictShowObject[showType].SetActive(true);
		if (dictShowObject[showType].GetComponent<WinLoseLetters>() != null){
			dictShowObject[showType].GetComponent<WinLoseLetters>().Show(0.5f);
		}
		isShowing = true;
	}

	public void Hide(){
		foreach(GameObject obj in showObjects){
			if (obj.GetComponent<WinLoseLetters>() != null){
				obj.GetComponent<WinLoseLetters>().Hide();
			}
			obj.SetActive(false);		
		}
		isShowing = false;
	}


#endregion
}
