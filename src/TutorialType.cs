/// <summary>
/// Named tutorial ids; the value indexes playerData.tutorialDone (the other ids are used as plain ints).
/// </summary>
public enum TutorialType
{
	WhiteSoul = 7,
}
