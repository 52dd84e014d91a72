/*
 * Loads a fragment sprite by name from Resources folder Sprite/Fragments.
 */
using UnityEngine;

public static class LoadManager
{
	public static Sprite LoadFragmentSprite(string name)
	{
		return Resources.Load<Sprite>("Sprite/Fragments/" + name);
	}
}
