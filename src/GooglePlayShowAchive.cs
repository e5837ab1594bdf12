/*
 * Opens the Google Play achievements screen on click, and plays the complete sound only when the
 * Google Play manager exists.
 */
using UnityEngine;
using UnityEngine.UI;


public class GooglePlayShowAchive : BaseButton
{
    public override void ClickButton()
    {
        if (SingletonGeneric<GooglePlayGameManager>.Instance != null)
        {
            SingletonGeneric<GooglePlayGameManager>.Instance.ShowAchivementUI();
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
        }
    }
}
