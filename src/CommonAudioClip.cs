/*
 * Holds the shared music and effect clips set in the Inspector, and makes itself the singleton
 * instance in Awake so other code can reach them.
 */
using UnityEngine;


public class CommonAudioClip : SingletonGeneric<CommonAudioClip>
{
    [Header("BackGround Music")]
    public AudioClip title;
    public AudioClip gamePlay;

    [Header("Sound Effect")]
    public AudioClip EFFECT_BUTTON_NORMAL;
    public AudioClip EFFECT_BUTTON_COMPLETE;
    public AudioClip EFFECT_BUTTON_CLOSE;
    public AudioClip CakeLevelUP;    
    public AudioClip SkillSound;    
    public AudioClip HeartLevelUp;
    [Space]
    public AudioClip textTyper;

    void Awake()
    {
        SingletonGeneric<CommonAudioClip>.Instance = this;
    }
}
