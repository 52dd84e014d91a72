/// <summary>
/// Stage ids.
/// </summary>
public static class StageAccessor
{
	public const int ENDLESS_STAGE_ID = 65535;
	public const int STAFF_STAGE_ID = 65534;
}
