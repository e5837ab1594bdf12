// The game's Animation helper: a MEC coroutine that lasts while the animation plays (for Timing.WaitUntilDone).
using System.Collections.Generic;
using MEC;
using UnityEngine;

public static class AnimationEx
{
    public static IEnumerator<float> WhilePlaying(this Animation animation)
    {
        while (animation.isPlaying)
        {
            yield return Timing.WaitForOneFrame;
        }
    }
}
