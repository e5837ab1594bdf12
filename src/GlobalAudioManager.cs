using Assets.SimpleLocalization;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.Audio; 

public class GlobalAudioManager : SingletonGeneric<GlobalAudioManager>
{
    [Space(10)]
    public AudioMixer masterMixer;
    [Space(10)]
    public AudioSource bgmSource;
    public AudioSource seSource;

    AudioClip currentPlayBGM = null;

    /// <summary>
    /// 전체소리 볼륨
    /// </summary>
    [Space(10)]
    public float globalSoundVolume = 1f;
    public float bgmSoundVolume    = 1f;
    public float seSoundVolume     = 1f;


    void Awake()
    {
        SingletonGeneric<GlobalAudioManager>.Instance = this;

        // Saved volumes are restored in Awake, and each setter writes its value straight back to
        // PlayerPrefs, so startup resaves the same numbers.
        globalSoundVolume = PlayerPrefs.GetFloat("MasterVol",1f);          
       SetMasterVol(globalSoundVolume);

       bgmSoundVolume = PlayerPrefs.GetFloat("BgmVol",1f);
       SetBGMVol(bgmSoundVolume);

       seSoundVolume = PlayerPrefs.GetFloat("SeVol",1f);
       SetSEVol(seSoundVolume);
    }

    public void PlayerDefaultBGM()
    {
        // Replays whatever clip is already assigned to the source, fading it in over 0.3 seconds
        // with no delay.
        PlayBGMSound(true, 0f, 0.3f, bgmSource.clip);
    }
    
    /// <summary>
    /// 전체볼륨 조절
    /// </summary>
    /// <param name="_vol"></param>
    public void SetMasterVol(float _vol)
    {
        globalSoundVolume = _vol;

        // The source volume is always the channel volume times the master volume; for example BGM
        // 0.5 with master 0.8 gives 0.4.
        bgmSource.volume = bgmSoundVolume * globalSoundVolume;
        seSource.volume = seSoundVolume * globalSoundVolume;

        PlayerPrefs.SetFloat("MasterVol", globalSoundVolume);
    }

  
    public void SetBGMVol(float _vol)
    {
        bgmSoundVolume = _vol;
        bgmSource.volume = bgmSoundVolume * globalSoundVolume;
        PlayerPrefs.SetFloat("BgmVol", bgmSoundVolume);
    }
    

    /// <summary>
    /// 백그라운드 음악 플레이 현재 플레이중인 비지엠이 동일하면
    /// 다시 실행하지 않는다.
    /// </summary>
    /// <param name="_useFade">FadeInt 을 사용할 지 여부체크 </param>
    /// <param name="_delay">딜레이 타임</param>
    /// <param name="_fadeDuration">fade in의 속도</param>
    /// <param name="_sound">오디오 클립 </param>
    /// 
    public void PlayBGMSound(bool _useFade = false, float _delay = 0.0f, float _fadeDuration = 0.0f, AudioClip _sound = null)
    {
        //현재 플레이 비지엠이 재생할 비지엠과 같은경우.
        if ((currentPlayBGM != null) && (currentPlayBGM ==_sound))        
            return;
        

        // When a track is already playing it fades out over a fixed 1 second before the new clip
        // starts; _delay applies only when nothing is playing.
        if (_useFade)
        {
            if (bgmSource.isPlaying)
                Timing.RunCoroutine(soundIsPlayingEvent(_fadeDuration,_sound));  
            else
            {
                bgmSource.clip = _sound;
                bgmSource.volume = 0;
                bgmSource.Play();
                Timing.RunCoroutine(FadeBGMEvent(0, 1, _delay, _fadeDuration));
            }
        }
        else
        {
            bgmSource.Stop();
            if (_sound != null)
            {
                bgmSource.clip = _sound;
                bgmSource.volume = bgmSoundVolume * globalSoundVolume;
                bgmSource.Play();
            }
        }

        // Recorded even when _sound is null, so a later null request returns early at the top of
        // this method.
        currentPlayBGM = _sound;
    }



    IEnumerator<float> soundIsPlayingEvent(float _fadeDuration = 0f,AudioClip _clip = null)
    {
        // Waits for the fade-out to finish, which also stops the source and clears its clip,
        // before the new clip is assigned.
        yield return Timing.WaitUntilDone(FadeBGMEvent(bgmSoundVolume, 0, 0,1));


        bgmSource.clip = _clip;
        bgmSource.volume = 0;
        bgmSource.Play();

        Timing.RunCoroutine(FadeBGMEvent(0,1,0, _fadeDuration));
    }


    
    /// <summary>
    /// BGM을 멈춘다.
    /// </summary>
    /// <param name="_useFade"></param>
    /// <param name="_fadeDuration"></param>
    public void StopBGM(bool _useFade = false, float _fadeDuration = 0.0f)
    {
        // Nothing counts as playing any more, so a later request for the same clip starts it again.
        currentPlayBGM = null;

        if (_useFade)
        {
            // _from is bgmSoundVolume, and FadeBGMEvent does not scale _from, so the fade starts
            // at the BGM volume times master.
            FadeBGM(bgmSoundVolume, 0.0f,0.0f , _fadeDuration);
        }
        else
        {
            bgmSource.Stop();
        }
    }



    //Fade 사운드 효과 

    void FadeBGM(float _from,float _to, float _delay = 0, float _duration = 1f)
    {
        Timing.RunCoroutine(FadeBGMEvent(_from,_to ,_delay, _duration));
    }

   
    IEnumerator<float> FadeBGMEvent(float _from,float _to ,float _delay, float _duration)
    {
        yield return Timing.WaitForSeconds(_delay);

        float elapsed = 0;
        // Uses <= so the last pass can overshoot the ratio past 1; a duration of 0 sets the end
        // volume on the only pass.
        while (elapsed <= _duration)
        {
            // _to is scaled by the BGM volume and the result by the master volume, so a fade to 1
            // ends at the saved level. For example, BGM 0.5 and master 0.8 end at 0.4.
            float volume = Mathf.Lerp(_from, _to * bgmSoundVolume, _duration > 0 ? elapsed / _duration : 1f);

            bgmSource.volume = volume * globalSoundVolume;
            elapsed += Time.smoothDeltaTime;
            yield return 0;
        }

        // Only a fade to silence stops the source and drops the clip.
        if (_to <= 0)
        {
            bgmSource.volume = 0;
            bgmSource.clip = null;
            bgmSource.Stop();
        }

        yield return 0 ;
    }


    /// <summary>
    /// 사운드 이펙트 사운드 크기를 업데이트한다. 
    /// </summary>
    /// <param name="_vol"></param>
    public void SetSEVol(float _vol)
    {
        seSoundVolume = _vol;
        seSource.volume =  seSoundVolume * globalSoundVolume;
        
        PlayerPrefs.SetFloat("SeVol",seSoundVolume);
    }

    /// <summary>
    /// 사운드 이펙트 
    /// </summary>
    /// <param name="_seClip"></param>
    /// <param name="_isOneShot"> 사운드 이펙트 효과는 원샷으로 합니다. </param>
    public void PlaySE(AudioClip _seClip, bool _isOneShot = true, float vol = 1f)
    {
        if (_seClip == null)
            return; 

        if (_isOneShot)
        {
            // One-shot playback leaves seSource.volume unchanged, so the vol argument applies only
            // to this clip, on top of the source volume that already holds the SE and master volumes.
            seSource.PlayOneShot(_seClip, vol);
        }
        else
        {
            seSource.Stop();
            seSource.volume             = vol * seSoundVolume * globalSoundVolume;
            seSource.clip             = _seClip;
            seSource.Play();
        }

    }

    
}
