/*
 * Scales an explosion effect by skill level. Awake caches the child particle systems and the
 * Sphere and Quad under hemi_sphere. SetSkillLevel reads one entry from each of four parallel
 * six-entry tables to set the SmokeCircle particles' speed and size and the uniform scale of the
 * wave and ring.
 */
using UnityEngine;

public class VFX_Explosion : MonoBehaviour 
{
	// Use this for initialization
	void Awake ()
    {
        ps = GetComponentsInChildren<ParticleSystem>();
        wave = transform.FindChild("hemi_sphere").FindChild("Sphere");
        ring = transform.FindChild("hemi_sphere").FindChild("Quad");
    }

    private float[] smokeSpeed = {160, 180, 200, 213, 226, 240};
    private float[] waveRadius = {2000, 2280, 2560, 2840, 3120, 3400};
    private float[] ringRadius = {60, 67, 74, 81, 88, 95};
    private float[] littleSmokeSize = {12, 13, 14, 15, 16,17};
    private ParticleSystem[] ps;
    private Transform wave;
    private Transform ring;
	public void SetSkillLevel(int level)
    {
        // level indexes every table directly, so it must be 0–5; level 3 gives smoke speed 213,
        // size 15, wave scale 2840 and ring scale 81.
        float newSmokeSpeed = smokeSpeed[level];
        Vector3 newWaveScale = Vector3.one;

        foreach (var particle in ps)
        {
            if (particle.gameObject.name == "SmokeCircle")
            {
                particle.startSpeed = newSmokeSpeed;
                particle.startSize = (littleSmokeSize[level]);
            }
        }
        
        newWaveScale *= waveRadius[level];
        wave.localScale = newWaveScale;


        newWaveScale = Vector3.one * ringRadius[level];
        ring.localScale = newWaveScale;
    }
}
