/*
 * Passes an error message straight to Unity's console through Debug.LogError.
 */
using UnityEngine;

public static class ConsoleLogger
{
	public static void LogError(string msg)
	{
		Debug.LogError(msg);
	}
}
