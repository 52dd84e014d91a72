using UnityEngine;

/// <summary>
/// Keeps the particle systems under this object running on real time while the game time is
/// frozen (Time.timeScale 0), e.g. the skill release during a skill's time stop.
/// </summary>
public class unTimeScaledParticle : MonoBehaviour
{
	public bool isPrepared;

	float stillTimeLeft;
	ParticleSystem[] particles;

	void Awake()
	{
		particles = GetComponentsInChildren<ParticleSystem>();
	}

	/// <summary>
	/// Runs unscaled for the next stillTime real seconds.
	/// </summary>
	public void PrepareForPlay(float stillTime)
	{
		stillTimeLeft = stillTime;
		isPrepared = true;
	}

	void Update()
	{
		if (!isPrepared)
		{
			return;
		}
		float delta = Time.unscaledDeltaTime;
		if (Time.timeScale == 0f)
		{
			foreach (ParticleSystem p in particles)
			{
				p.Simulate(delta, true, false);
			}
		}
		if (stillTimeLeft > 0f)
		{
			stillTimeLeft -= delta;
			if (stillTimeLeft <= 0f)
			{
				isPrepared = false;
			}
		}
	}
}
