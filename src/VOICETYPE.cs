/// <summary>
/// Kind of ball voice; indexes BallCtrl.voiceVariety.
/// </summary>
public enum VOICETYPE
{
	STRIKE,
	SKILL,
}
