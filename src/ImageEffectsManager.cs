/*
 * Turns a list of image effect components on or off together; ToggleEffect flips a tracked flag,
 * which starts on, and applies it to each listed component.
 */
using UnityEngine;

public class ImageEffectsManager : MonoBehaviour
{
    private bool isOn = true;
    public MonoBehaviour[] imageEffectsList;

    public void ToggleEffect()
    {
        if (isOn)
        {
            isOn = false;
            DisableEffect();
        }
        else
        {
            isOn = true;
            ActiveEffect();
        }
    }

    public void ActiveEffect()
    {
        foreach (MonoBehaviour mono in imageEffectsList)
        {
            mono.enabled = true;
        }
    }

    public void DisableEffect()
    {
        foreach (MonoBehaviour mono in imageEffectsList)
        {
            mono.enabled = false;
        }
    }
}
