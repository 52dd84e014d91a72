/// <summary>
/// Static hub of the round's events: the stage raises a win, the fever gauge raises fever start and
/// PlayerCtrl raises fever end.
/// </summary>
public static class EventManager
{
	public delegate void myEventHandler();

	public static event myEventHandler onGameWin;
	public static event myEventHandler onFeverStart;
	public static event myEventHandler onFeverEnd;

	public static void GameWin()
	{
		if (onGameWin != null)
		{
			onGameWin();
		}
	}

	public static void FeverStart()
	{
		if (onFeverStart != null)
		{
			onFeverStart();
		}
	}

	public static void FeverEnd()
	{
		if (onFeverEnd != null)
		{
			onFeverEnd();
		}
	}
}
