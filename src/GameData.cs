/*
 * Unity component whose static accessor returns the instance that most recently ran Awake.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
	private static GameData _instance = null;

	public static GameData instance {
		get { return _instance; }
	}

	void Awake() {
		_instance = this;
	}
}
