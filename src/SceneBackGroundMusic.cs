/*
 * Per-scene music settings. One frame after Start, if a clip is set, the global audio manager is
 * asked to play it with this scene's fade and delay, or to stop music when startPlay is off.
 * ChangeBGM replaces the clip and plays it the same way, and the stop and start helpers do nothing
 * when no audio manager exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;
using MEC;

public class SceneBackGroundMusic : SingletonGeneric<SceneBackGroundMusic>
{
	public AudioClip sceneBGM;
    public float startDelay;
    public bool startPlay = true;
    public bool useFade = true;
    public float fadeDuration = 1f;


    void Awake()
    {
        SingletonGeneric<SceneBackGroundMusic>.Instance = this;
    }

    void Start()
    {          
        if (sceneBGM != null)      
            Timing.RunCoroutine(Setup());        
    }

    IEnumerator<float> Setup()
    {
        yield return Timing.WaitForOneFrame;
        if (startPlay)
            GlobalAudioManager.Instance.PlayBGMSound(useFade, startDelay, fadeDuration, sceneBGM);
        else
            GlobalAudioManager.Instance.StopBGM();
    }

    public void ChangeBGM(AudioClip audioClip, float time)
    {
        sceneBGM = audioClip;
        StartBGM();
    }

    public void StopBGMFade(float time)
    {
        if(GlobalAudioManager.Instance != null)
            GlobalAudioManager.Instance.StopBGM(true, time);
    }

    public void StartBGM()
    {
        if (GlobalAudioManager.Instance != null)
            GlobalAudioManager.Instance.PlayBGMSound(useFade, startDelay, fadeDuration, sceneBGM);
    }
}
