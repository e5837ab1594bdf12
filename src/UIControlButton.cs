/*
 * A configurable button that drives the UI manager. On click it checks several guards, plays the
 * chosen sound and sets the game manager's menu flag, then toggles, fades or animates the UI named
 * by uiName according to uiType. Event returns whether it ran, so other scripts can call it and
 * react. Back buttons can also be triggered by Escape through Update. With isOnesEvent set, each
 * enabling allows one event: OnEnable re-arms it, and a successful event or OnDisable disarms it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIControlButton : BaseButton
{
    [UISelectorAttribute]
    public string uiName;
    [Space]
    public string animationName;
    [Space]
    public bool isStopCameraScroll = true;
    [Space]
    public bool isOnesEvent;
    [Space]
    public bool isBackButton;
    [Space]
    public bool isAnimPlayStop;
    public bool isSkipFade;
    [Space]
    public bool isActive;
    [Space]
    public bool isFade = true;
    public bool isOnlyCall;
    [Space]
    public UIType uiType;
    public AudioSE sePlay;

    private bool isEnableEvent = true;

    protected override void Awake()
    {
        base.Awake();
    }

    private void Update()
    {
        // Once a one-time button has been clicked, Escape is ignored too.
        if (isOnlyOnes && isClick)
        {
            return;
        }
        if (Input.GetKeyUp(KeyCode.Escape) && isBackButton)
        {
            // Escape invokes the Button's onClick, the same path as a tap; isOnlyCall buttons and
            // a running UI animation block it.
            if (!isOnlyCall && (SingletonGeneric<GameManager>.Instance == null || !SingletonGeneric<GameManager>.Instance.IsOpenUIAnim))
            {
                button?.onClick.Invoke();
                isClick = true;
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (isOnesEvent)
        {
            isEnableEvent = true;
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

    }
    protected override void OnDisable()
    {
        base.OnDisable();

        if (isOnesEvent)
        {
            isEnableEvent = false;
        }
    }
    public override void ClickButton()
    {
        // isOnlyCall buttons do nothing on tap and act only when another script calls Event.
        if(isOnlyCall)
        {
            return;
        }

        if (SingletonGeneric<GameManager>.Instance != null)
        {
            if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim)
            {
                return;
            }
        }
        Event();
    }

    public bool Event()
    {
        // With a game manager present its animation and game-start checks come first; the uiType,
        // one-shot and animation-playing checks below apply with or without one.
        if (SingletonGeneric<GameManager>.Instance != null)
        {
            if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim)
            {
                Debug.Log("Return IsOpenUIAnim");
                return false;
            }

            if (!SingletonGeneric<GameManager>.Instance.IsGameStart)
            {
                Debug.Log("Return IsGameStart");
                return false;
            }

        }
        {
            if (uiType == UIType.None)
            {
                Debug.Log("Return UIType.Nonet");
                return false;
            }
            if (isOnesEvent && !isEnableEvent)
            {
                Debug.Log("Return isOnesEvent isEnableEvent");
                return false;
            }
            // isAnimPlayStop swaps the one-click check for a check on the UI animation: such a
            // button may fire repeatedly, but not while an animation plays.
            if (isAnimPlayStop)
            {
                if (SingletonGeneric<UIManager>.Instance.animationControl.isPlaying)
                {
                    Debug.Log("Return isAnimPlayStop");
                    return false;
                }
            }
            else
            {
                if (isOnlyOnes && isClick)
                {
                    Debug.Log("Return isOnlyOnes");
                    return false;
                }
            }
        }

        // Cleared on every run, but read only when isOnesEvent is set.
        isEnableEvent = false;

        if (sePlay == AudioSE.Normal)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
        }
        else if (sePlay == AudioSE.Complete)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
        }
        else if (sePlay == AudioSE.Close)
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
        }


        if (SingletonGeneric<UIManager>.Instance != null)
        {
            if (SingletonGeneric<GameManager>.Instance != null)
            {
                // isStopCameraScroll becomes the IsOnMenu value; e.g. true marks a menu as open
                // and false clears the flag.
                SingletonGeneric<GameManager>.Instance.IsOnMenu = isStopCameraScroll;
            }
            if (uiType == UIType.UISetActive)
            {
                SingletonGeneric<UIManager>.Instance.UISetActive(uiName, isActive);
            }
            else if (uiType == UIType.Fade)
            {
                SingletonGeneric<UIManager>.Instance.UISetFade(uiName, isFade, isSkipFade);
            }
            else if (uiType == UIType.AnimationName)
            {
                // An empty animationName skips the animation, but the event still counts as run.
                if (animationName != string.Empty)
                {
                    SingletonGeneric<UIManager>.Instance.UISetAnimation(uiName, animationName);
                }
            }
        }
        // isClick is set even when no UI manager exists, so isOnlyOnes buttons stay spent.
        isClick = true;
        return true;
    }
}
