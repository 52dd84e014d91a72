/*
 * Serializable records for ball experience, presents, per-stage results and mission progress. Each
 * constructor copies its arguments into the matching public fields. The Serializable attribute
 * lets Unity's serializer read and write those public fields.
 */
using UnityEngine;


[System.Serializable]
public class BallData {
	public int exp;
    public int skillExp;

	public BallData(int exp, int skillExp) {
		this.exp = exp;
		this.skillExp = skillExp;
	}
}

[System.Serializable]
public class PresentData
{
	public int itemId;
	public int count;
	public string desc;
    public int timeStamp;

	public PresentData(int itemId, int count, string desc, int timeStamp) {
		this.itemId = itemId;
		this.count = count;
		this.desc = desc;
        this.timeStamp = timeStamp;
	}
}

[System.Serializable]
public class StageData {
	public int star;
	public int highscore;
	public string parameters;
	public StageData(int star, int highscore, string parameters) {
		this.star = star;
		this.highscore = highscore;
		this.parameters = parameters;
	}
}

[System.Serializable]
public class MissionData {
	public int count;
	public bool isDone;
	public MissionData(int count, bool isDone) {
		this.count = count;
		this.isDone = isDone;
	}
}
