/*
 * Holds a mission cake's model and two lights. Awake records each light's starting intensity, and
 * FadeLight, an MEC-style float coroutine, brings any light that is below its recorded level back
 * up from 0 over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionCakeModel : MonoBehaviour
{
    public GameObject model;
    public string missionName;
    public Light mainLight;
    public Light floorLight;

    float prevLightIntense;
    float prevFloorIntense;

    void Awake()
    {
        prevLightIntense = mainLight.intensity;
        prevFloorIntense = floorLight.intensity;
    }

    public IEnumerator<float> FadeLight()
    {
        float timeCheck = 0f;

        while (true)
        {
            timeCheck += Time.deltaTime;

            if (mainLight.intensity < prevLightIntense)
            {
                // Lerp always starts from 0, not from the current intensity; for example, half a
                // second in, a light recorded at 2 is set to 1.
                mainLight.intensity = Mathf.Lerp(0f, prevLightIntense, timeCheck/1f);
            }

            if (floorLight.intensity < prevFloorIntense)
            {
                floorLight.intensity = Mathf.Lerp(0f, prevFloorIntense, timeCheck/1f);
            }
            

            // The loop exits once both lights are at or above their recorded values; a recorded
            // intensity of 0 satisfies this immediately.
            if (mainLight.intensity >= prevLightIntense && floorLight.intensity >= prevFloorIntense)
            {
                break;
            }

            yield return 0f;
        }

        yield return 0f;
    }
}
