using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Master data from Resources/MasterData.json, loaded on first use. The file's keys are the names
/// of the fields below (the static ones included); the ball tables are derived from its rows.
/// </summary>
public class Config
{
	public class CatballProperties
	{
		public int attackDown;
		public int attackUp;
		public int critical;
		public int speed;
		public float atk;
		public float chg;
		public float rdy;
		// the numbers of the skill text at this level
		public string[] skill;
		public string nameKey;

		public string detail
		{
			get { return LocalizationManager.GetReplacableString(nameKey + "_skill", skill); }
		}
	}

	public class EnemyStat
	{
		public int[] hp;
		public int[] atk;
		public int coin;
		public int bulletSpeed;
		public string skill = "";
	}

	public static readonly Config Instance;
	public static Color COLOR_RED = new Color(1f, 0.2f, 0.2f);
	public static int[] BALL_UNLOCK_CON;
	public static int[] TransPortCost;
	public static int[] avatarUnlockLevel;
	public static int powerupCost;
	public static float[,] atkOfBall;
	public static float[,] spdOfBall;
	public static float[,] crtOfBall;
	public static float[,] chgOfBall;
	public static float[,] rdyOfBall;

	public string[] masterCat;
	public string[] secretCats;
	public string[][] balls;
	public string[,] masterBallData;
	public Dictionary<string, List<CatballCost>> _catballCosts;
	public Dictionary<string, List<CatballProperties>> _catballProperties;
	public int[] userExp;
	public int[] ballExp;
	public int[] ballSkillExp;
	public int staffUnlockWave;
	public string newPlayerJson;
	public int endlessAbilityCount;
	public float[] endlessSizeLevel;
	public int[] endlessAtkPlus;
	public Dictionary<string, EnemyStat> enemies;
	public List<WaveDTO> waves;
	// waves of the staff-roll stage 65534 (names = the staff label of each enemy)
	public List<WaveDTO> staffWaves;
	public int waveLoopFrom;
	public int waveLoopLevelStep;
	public List<MissionDTO> missions;

	static Config()
	{
		string text = Resources.Load<TextAsset>("MasterData").text;
		Instance = JsonMapper.ToObject<Config>(text);
		Instance.newPlayerJson = JsonMapper.ToObject(text)["newPlayer"].ToJson();

		int count = Instance.balls.Length;
		Instance.masterBallData = new string[count, 2];
		atkOfBall = new float[count, 6];
		spdOfBall = new float[count, 6];
		crtOfBall = new float[count, 6];
		chgOfBall = new float[count, 6];
		rdyOfBall = new float[count, 6];
		for (int id = 0; id < count; id++)
		{
			string nameKey = Instance.balls[id][1];
			Instance.masterBallData[id, 0] = Instance.balls[id][0];
			Instance.masterBallData[id, 1] = nameKey;
			List<CatballProperties> rows = Instance._catballProperties[nameKey];
			for (int level = 0; level < rows.Count; level++)
			{
				rows[level].nameKey = nameKey;
				atkOfBall[id, level] = rows[level].atk;
				spdOfBall[id, level] = rows[level].speed;
				crtOfBall[id, level] = rows[level].critical;
				chgOfBall[id, level] = rows[level].chg;
				rdyOfBall[id, level] = rows[level].rdy;
			}
		}
	}

	/// <summary>
	/// Wave waveCnt (1-based) of endless mode. Past the table, waves waveLoopFrom..last repeat with
	/// their level raised by waveLoopLevelStep per repeat.
	/// </summary>
	public WaveDTO GetWave(int waveCnt)
	{
		int index = waveCnt - 1;
		int loop = 0;
		if (waveCnt > waves.Count)
		{
			int span = waves.Count - waveLoopFrom + 1;
			loop = (waveCnt - waveLoopFrom) / span;
			index = waveLoopFrom - 1 + (waveCnt - waveLoopFrom) % span;
		}
		WaveDTO wave = new WaveDTO();
		wave.level = waves[index].level + loop * waveLoopLevelStep;
		wave.time = waves[index].time;
		wave.enemies = waves[index].enemies;
		return wave;
	}
}
