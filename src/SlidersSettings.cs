/*
 * Volume sliders. BaseSlider finds its Slider in Awake, listens for value changes while enabled,
 * and drops every listener when disabled. BGMSlider and SESlider load a stored volume from
 * PlayerPrefs, defaulting to 1, and pass each change to GlobalAudioManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Class <c>BaseSlider</c> Default Slider Class.
/// </summary>
public class BaseSlider : MonoBehaviour
{
    protected Slider slider;

    private void Awake()     { slider = GetComponent<Slider>(); }

    protected virtual void OnEnable()  { slider.onValueChanged.AddListener(ChangeValue); }

    /// <summary>
    /// RemoveAllListeners clears every listener added at runtime, not only ChangeValue.
    /// </summary>
    protected virtual void OnDisable() { slider.onValueChanged.RemoveAllListeners(); }

    protected virtual void ChangeValue(float value) {}
}

/// <summary>
/// Class <c>BGMSlider</c> BGM Slider Class.
/// </summary>
public class BGMSlider : BaseSlider
{
    protected override void OnEnable()
    {
        base.OnEnable();
        // base.OnEnable runs first, so setting the stored value fires ChangeValue and applies it
        // to the audio manager. If the value does not change, no event fires.
        slider.value = PlayerPrefs.GetFloat("BgmVol",1);
    }

    protected override void ChangeValue(float value)
    {
        // With no audio manager instance, slider moves change nothing.
        if (SingletonGeneric<GlobalAudioManager>.Instance != null)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.SetBGMVol(value);
        }
    }
}

/// <summary>
/// Class <c>SESlider</c> SE Slider Class.
/// </summary>
public class SESlider : BaseSlider
{   
    protected override void OnEnable()
    {
        base.OnEnable();
        // Reads "SeVol" with a default of 1, in the same order as BGMSlider.
        slider.value = PlayerPrefs.GetFloat("SeVol",1);
    }
    
    protected override void ChangeValue(float value)
    {
        if (SingletonGeneric<GlobalAudioManager>.Instance != null)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.SetSEVol(value);

        }
    }
}
