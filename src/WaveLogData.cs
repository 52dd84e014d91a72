/// <summary>
/// How a wave went, appended to the local "WaveLog".
/// </summary>
public class WaveLogData
{
	/// <summary>
	/// Lose is the first member, so both a new log and a reset one read Lose until the caller sets
	/// a result.
	/// </summary>
	public enum ResultCode
	{
		Lose,
		TimeOut,
		ForceQuit,
		Clear
	}

	public ResultCode resultCode;
	public int catId;
	public int playCnt;
	public int waveCnt;
	public int hp;
	public float sp;
	public int firstBall;
	public int secondBall;
	public int feverCnt;
	public int swipeCnt;
	public int tapCnt;

	/// <summary>
	/// Puts every field back to its starting value, so one object can be reused for the next wave's
	/// log.
	/// </summary>
	public void ResetWaveLogData()
	{
		resultCode = ResultCode.Lose;
		catId = 0;
		playCnt = 0;
		waveCnt = 0;
		hp = 0;
		sp = 0f;
		firstBall = 0;
		secondBall = 0;
		feverCnt = 0;
		swipeCnt = 0;
		tapCnt = 0;
	}

	public void SaveWaveLogData()
	{
		Game.instance.AddLog("WaveLog", this);
	}
}
