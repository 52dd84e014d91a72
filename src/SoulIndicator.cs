using UnityEngine;

/// <summary>
/// Battle HUD counter of the souls collected this stage.
/// </summary>
public class SoulIndicator : CountUpIndicator
{
	private static SoulIndicator _instance;
	public static SoulIndicator Instance
	{
		get { return _instance; }
	}

	protected override void Awake()
	{
		_instance = this;
		base.Awake();
	}
}
