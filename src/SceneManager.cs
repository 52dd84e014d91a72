using System.Collections;
using UnityEngine;

/// <summary>
/// Scene loader kept across scenes: fades the screen out through PanelFading, then loads the scene.
/// </summary>
public class SceneManager : MonoBehaviour
{
	private static SceneManager _instance;
	public static SceneManager Instance
	{
		get
		{
			if (_instance == null)
			{
				new GameObject("SceneManager").AddComponent<SceneManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void ChangeScene(string sceneName, float delay = 0f)
	{
		StartCoroutine(ChangeSceneCoroutine(sceneName, delay));
	}

	IEnumerator ChangeSceneCoroutine(string sceneName, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		yield return new WaitForSeconds(PanelFading.Instance.BeginFade(1));
		Application.LoadLevel(sceneName);
	}
}
