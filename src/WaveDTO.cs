/// <summary>
/// One endless wave: the enemy prefab names to spawn, their level and the wave's time limit.
/// </summary>
[System.Serializable]
public class WaveDTO
{
	public int level;
	public int time;
	public string[] enemies;
	public string[] names;
}
