/*
 * Plays a complete or close sound effect when the assigned Button is clicked, chosen by the
 * serialized SoundType.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleButtonSound : MonoBehaviour
{
    public enum SoundType
    {
        Complete,
        Cancle,
    }

    [SerializeField]
    private Button clickButton;
    [SerializeField]
    private SoundType soundClip;
    // Start is called before the first frame update
    void Start()
    {
        clickButton.onClick.AddListener(ClickButtonEvent);
    }

    void ClickButtonEvent()
    {
        // Cancle maps to the close sound; the listener is added in Start, so clickButton must be
        // assigned in the Inspector.
        if (soundClip == SoundType.Complete)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
        }
        else if (soundClip == SoundType.Cancle)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
        }
    }
}
