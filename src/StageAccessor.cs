/// <summary>
/// Stage ids; 65534 is the staff roll.
/// </summary>
public static class StageAccessor
{
	public const int ENDLESS_STAGE_ID = 65535;
}
