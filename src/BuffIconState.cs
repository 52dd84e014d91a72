/// <summary>
/// Item buff icons shown by the batting zone.
/// </summary>
public enum BuffIconState
{
	SpeedUp,
	PowerUp,
}
