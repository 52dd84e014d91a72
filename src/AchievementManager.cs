/// <summary>
/// Achievement counters, kept in playerData.achievement.
/// </summary>
public class AchievementManager
{
	public static AchievementManager Instance { get; } = new AchievementManager();

	/// <summary>
	/// Adds count to the counter key; saveNow writes the save at once.
	/// </summary>
	public void AddAchiveCnt(string key, int count, bool saveNow = false)
	{
		int old;
		Game.instance.playerData.achievement.TryGetValue(key, out old);
		Game.instance.playerData.achievement[key] = old + count;
		if (saveNow)
		{
			Game.instance.saveLocalUserData();
		}
	}
}
