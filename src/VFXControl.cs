using UnityEngine;

/// <summary>
/// Starts and stops the particle systems under a VFX object (an enemy's "chargeVFX" child).
/// </summary>
public class VFXControl : MonoBehaviour
{
	private bool playing;

	public bool isPlaying
	{
		get { return playing; }
	}

	public void Play()
	{
		playing = true;
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
		}
	}

	public void Stop()
	{
		playing = false;
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
		{
			ps.Stop();
		}
	}
}
