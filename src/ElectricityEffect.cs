/*
 * Animates an electricity effect while triggered: the "light" child pulses with a sine of time,
 * and every fifth frame the "electricity" child takes a new random z rotation and scale.
 */
using System;
using UnityEngine;


public class ElectricityEffect : MonoBehaviour
{
    Transform lightTr;
    Transform elecTr;
    Vector3 elecRots = new Vector3();
    int counter;
    float lastAngle;
    float angle;
    bool triggered = true;

    float extent = 0.05f;

    // Use this for initialization
    void Start()
    {
        lightTr = transform.FindChild("light");
        elecTr = transform.FindChild("electricity");

    }

    // Update is called once per frame
    void Update()
    {

        if (triggered)
        {

            float sin = Mathf.Sin(Time.time * 8);


            // With the sine in -1..1 and an extent of 0.05, the light's scale stays between 0.95
            // and 1.05.
            lightTr.localScale = Vector3.one * (1 + sin * extent);

            counter++;
            if (counter >= 5)
            {
                counter = 0;


                angle = lastAngle;

                // Rerolls until the angle differs from the previous one, so two rotations in a row
                // are never the same.
                while (lastAngle == angle)
                {
                    angle = UnityEngine.Random.Range(0, 360);
                }


                elecRots.z = angle;
                elecTr.localRotation = Quaternion.Euler(elecRots);

                elecTr.localScale = Vector3.one * (1 + sin * extent * 2);

                lastAngle = angle;
            }

        }
    }
}
