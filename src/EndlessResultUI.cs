using UnityEngine;

/// <summary>
/// Endless result screen; cats holds the atlas sprite name of each cat id.
/// </summary>
public class EndlessResultUI : MonoBehaviour
{
	public static readonly string[] cats = Config.Instance.masterCat;
}
