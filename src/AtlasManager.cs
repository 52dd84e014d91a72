using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI sprites by name (Resources "Sprite/Atlas/" + name): balls, cats and the icons the code names.
/// </summary>
public static class AtlasManager
{
	static Dictionary<string, Sprite> sprites;

	public static Dictionary<string, Sprite> dictSprites
	{
		get
		{
			if (sprites == null)
			{
				sprites = new Dictionary<string, Sprite>();
				List<string> names = new List<string> { "Hatena", "aura_ring", "TouchBan" };
				names.AddRange(Config.Instance.masterCat);
				for (int id = 0; id < Config.Instance.masterBallData.GetLength(0); id++)
				{
					names.Add(Config.Instance.masterBallData[id, 0]);
				}
				foreach (string name in names)
				{
					sprites[name] = Resources.Load<Sprite>("Sprite/Atlas/" + name);
				}
			}
			return sprites;
		}
	}
}
