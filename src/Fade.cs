// The game's screen fade: a CanvasGroup on this object whose alpha moves to 1 (in) or 0 (out) over the given time, then done runs.
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;

public class Fade : SingletonGeneric<Fade>
{
    CanvasGroup canvasGroup;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    // Unity coroutine form (a yielded value waits one frame there as well).
    public void FadeIn(float time, Action done)
    {
        StartCoroutine(FadeTo(1f, time, done));
    }

    // MEC forms.
    public void FadeInM(float time, Action done)
    {
        Timing.RunCoroutine(FadeTo(1f, time, done), gameObject);
    }

    public void FadeOutM(float time, Action done)
    {
        Timing.RunCoroutine(FadeTo(0f, time, done), gameObject);
    }

    IEnumerator<float> FadeTo(float alpha, float time, Action done)
    {
        float from = canvasGroup.alpha;
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(from, alpha, t / time);
            yield return Timing.WaitForOneFrame;
        }
        canvasGroup.alpha = alpha;
        done?.Invoke();
    }
}
