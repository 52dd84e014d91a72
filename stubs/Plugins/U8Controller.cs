// Stand-in for the sign-in SDK wrapper: a singleton that is not logged in until Login() is called.
using UnityEngine;

public class U8Controller : MonoBehaviour
{
	public static bool hasLogined;

	static U8Controller instance;

	public static U8Controller Instance
	{
		get
		{
			if (!instance)
			{
				new GameObject("U8Controller").AddComponent<U8Controller>();
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Login()
	{
		hasLogined = true;
	}

	public void Logout()
	{
		hasLogined = false;
	}
}
