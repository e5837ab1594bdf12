/*
 * Plays its clip as a one-shot effect each time it is enabled.
 */
using UnityEngine;

public class SimpleOnEnableSound : MonoBehaviour
{   
    public AudioClip sound;

    void OnEnable()
    {
        GlobalAudioManager.Instance.PlaySE(sound);
    }
}
