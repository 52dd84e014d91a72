using UnityEngine;

/// <summary>
/// Battle HUD counter of the coins earned this stage.
/// </summary>
public class CoinIndicator : CountUpIndicator
{
	private static CoinIndicator _instance;
	public static CoinIndicator Instance
	{
		get { return _instance; }
	}

	protected override void Awake()
	{
		_instance = this;
		base.Awake();
	}

	public void Reset()
	{
		Set(0);
	}
}
