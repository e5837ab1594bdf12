/*
 * Implements a yes/no popup. Its buttons are wired on enable and stripped on disable, and
 * ActivePopUp refuses while IsON is set, so only one request shows at a time. Both answers fade
 * out over 0.15 seconds and pass the choice to callBack. Escape counts as No once the popup is
 * nearly opaque.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopUpUIButton : PopUpUI {

    public Button yesButton;
    public Button noButton;

    public Action<bool> callBack;

    bool isON = false;
    public bool IsON { get => isON; set => isON = value; }

    /// <summary>
    /// Replaces the base OnEnable without calling it, so the alpha is not reset to zero here.
    /// </summary>
    public override void OnEnable()
    {
        if (yesButton != null)
        {
            yesButton.onClick.AddListener(YesClick);
        }
        if (noButton != null)
        {
            noButton.onClick.AddListener(NoClick);
        }
    }

    void Update()
    {
        // The 0.9 alpha threshold stops Escape from answering a popup that is still fading in or
        // already fading out.
        if(Input.GetKeyDown(KeyCode.Escape) && cg.alpha >= 0.90f)
        {
            NoClick();
        }
    }

    public override void OnDisable()
    {
        IsON = false;
        SetCgAlpha(0);
        if (yesButton != null)
        {
            yesButton.onClick.RemoveAllListeners();
        }
        if (noButton != null)
        {
            noButton.onClick.RemoveAllListeners();
        }
    }

    public override bool ActivePopUp(string text, float duration, float delay)
    {
        if (IsON == true)
        {
            return false;
        }

        IsON = true;
        base.ActivePopUp(text, duration, delay);
        return true;
    }

    /// <summary>
    /// Unlike NoClick, this does not schedule ClosePop, so IsON stays set until OnDisable or a
    /// ClosePop call.
    /// </summary>
    public void YesClick()
    {
        FadeEvent(0, 0.15f);
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
        if (callBack != null)
        {
            callBack(true);
        }
    }
    public void NoClick()
    {
        FadeEvent(0, 0.15f);
        // ClosePop runs when the 0.15-second fade ends, so a new ActivePopUp is refused until
        // then.
        Invoke("ClosePop", 0.15f);
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
        if (callBack != null)
        {
            callBack(false);
        }
    }

    public void ClosePop()
    {
        IsON = false;
    }

}
