/*
 * Serves as the base popup built on CanvasGropuFadeEvent's fade. ActivePopUp sets the text and
 * fades in to full alpha, then calls EndFade, which subclasses override. disablePop fades back out
 * using the stored disable duration and delay. Enabling and disabling reset the alpha to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpUI : CanvasGropuFadeEvent
{
    public Text popUpText;
    public float disableDuration = 1;
    public float disableDealy;


    Image image;
    protected bool isDisable = false;

    public void Awake()
    {
        image = GetComponent<Image>();
    }

    public virtual void OnEnable()
    {
        cg.alpha = 0;
    }

    public virtual void OnDisable()
    {
        SetCgAlpha(0);
    }

    public virtual bool ActivePopUp(string text, float duration, float delay)
    {
        isDisable = false;
        popUpText.text = text;
        FadeEvent(1, duration, delay, () =>
        {
            EndFade();
        });
        return true;
    }

    public virtual void ChangeDisableTime(float duration, float delay)
    {
        disableDuration = duration;
        disableDealy = delay;
    }

    public void ChangeColor(Color color)
    {
        image.color = color;
    }

    protected virtual void EndFade()
    {

    }

    protected virtual void disablePop()
    {
        // isDisable lets repeated calls start only one fade-out until ActivePopUp clears it.
        if (isDisable == true)
            return;

        isDisable = true;
        FadeEvent(0, disableDuration,disableDealy);
    }
}
