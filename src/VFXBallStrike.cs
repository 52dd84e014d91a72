/*
 * Sets a particle effect's lifetime and emission rate from a speed-upgrade level. UpgradeSpeed and
 * ResetStrikeVFX both read the six-entry tables and need the ParticleSystem that Start caches.
 */
using UnityEngine;

public class VFXBallStrike : MonoBehaviour
{
    private ParticleSystem particle;

    private int spdUpLevel = 0;
    private float[] lifeTimes = { 0f, 0.3f, 0.4f, 0.5f, 0.6f, 0.6f };
    private float[] emmisionRates = { 0f, 60f, 80f, 100f, 120f, 140f };

	private void Start ()
    {
        particle = GetComponent<ParticleSystem>();
	}

    public void Activate()
    {
        particle.enableEmission = true;
    }

    public void Deactivate()
    {
    }

    public bool isActive()
    {
        if (particle == null)
            return false;

        return particle.enableEmission;
    }

    public void UpgradeSpeed(int pLevel)
    {
        if(particle == null)
            return;
        
        // The level is shifted by one and clamped to 0–5, so pLevel 2 picks entry 3 (lifetime 0.5,
        // rate 100) and pLevel 9 picks entry 5 (0.6, 140).
        spdUpLevel = pLevel + 1;
        spdUpLevel = Mathf.Clamp(spdUpLevel, 0, 5);

        particle.startLifetime = lifeTimes[spdUpLevel];
        particle.emissionRate = emmisionRates[spdUpLevel];
    }

    public void ResetStrikeVFX()
    {
        spdUpLevel = 0;
        particle.startLifetime = lifeTimes[spdUpLevel];
        particle.emissionRate = emmisionRates[spdUpLevel];
    }
}
