/*
 * Fades a CanvasGroup's alpha over time with MEC coroutines tagged "Fade" on this GameObject.
 * Starting a fade or setting alpha directly kills any running fade first, so only one runs at a
 * time, and destroying the object kills it too.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGropuFadeEvent : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup cg;
    protected CoroutineHandle coru;
    private bool isFadeState;

    public bool IsFadeState
    {
        get { return isFadeState; }
        set { isFadeState = value; }
    }
    public virtual void Start()
    {
        if(cg == null)
        {
            cg = GetComponent<CanvasGroup>();
        }
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(gameObject, "Fade");
    }

    public void SetCgAlpha(float val)
    {
        if(cg == null)
        {
            return;
        }
        Timing.KillCoroutines(gameObject, "Fade");
        cg.alpha = val;
    }
    public void SetCgRaycast(bool state)
    {
        if(cg != null)
            cg.blocksRaycasts = state;
    }

    public CoroutineHandle FadeEvent(float _to, float _duration,float _delay = 0f,System.Action callback = null)
    {
        Timing.KillCoroutines(gameObject, "Fade");
        return Timing.RunCoroutine(Fade(_to, _duration, _delay, callback), gameObject, "Fade");
    }

    IEnumerator<float> Fade(float _to, float duration,float delay,System.Action callback)
    {
        // Already at the target: the callback runs at once, with no delay, raycast change or fade.
        if (_to == cg.alpha)
        {
            callback?.Invoke();
            yield break;
        }

        yield return Timing.WaitForSeconds(delay);
            
        // Only full fades switch input: fading to 1 enables raycasts and fading to 0 disables them
        // before the fade starts; e.g. a target of 0.5 leaves them as they are.
        if (_to == 1f)
        {
            SetCgRaycast(true);
        }
        else if (_to == 0f)
        {
            SetCgRaycast(false);
        }

        float elapsed = 0f;
        float firstAlpha = cg.alpha;
        while (elapsed <= duration)
        {
            elapsed += Time.deltaTime;
            // Lerps from the starting alpha by elapsed/duration; e.g. a duration of 0.3 at 60 fps
            // takes about 18 frames.
            cg.alpha = Mathf.Lerp(firstAlpha, _to, (elapsed) / duration);
            yield return 0f;
        }

        cg.alpha = _to;
        callback?.Invoke();
        yield return 0f;
    }
}
