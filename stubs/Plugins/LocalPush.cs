// Stand-in for the device's local notifications: records that the game registered them.
public static class LocalPush
{
	public static int registrations;

	public static void RegisterLocalNotification()
	{
		registrations++;
	}
}
