/*
 * Each time the object is enabled it counts down from effectDuration, then stops the particle
 * system and its children and disables any CFX_Demo_Translate on the object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour {
    public float effectDuration = 2.5f;

    private float stopBehaviorDelay;

    private void OnEnable() {
        stopBehaviorDelay = effectDuration;
    }

    private void Update() {
        // Once the delay drops to zero or below, this check skips the stop, so it fires only once
        // until OnEnable resets the delay.
        if (stopBehaviorDelay > 0) {
            stopBehaviorDelay -= Time.deltaTime;
            if (stopBehaviorDelay <= 0) {
                GetComponent<ParticleSystem>().Stop(true);

                CFX_Demo_Translate cfx_translate_script = gameObject.GetComponent<CFX_Demo_Translate>();
                if (cfx_translate_script != null) {
                    cfx_translate_script.enabled = false;
                }
            }
        }
    }
}
