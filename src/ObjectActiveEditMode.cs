/*
 * Briefly hides and re-shows an object after the cake editor raises ResetNavLink, once the player
 * character has finished moving along a nav link. The listener is attached while this component is
 * enabled and detached when it is disabled. Each event restarts one coroutine tagged "ResetNav" on
 * this object, so repeated events extend the wait instead of stacking runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ObjectActiveEditMode : MonoBehaviour
{
    public GameObject activeObj;

    private bool isStart;

    private void OnEnable()
    {
        if (SingletonGeneric<CakeEdit>.Instance != null)
        {
            SingletonGeneric<CakeEdit>.Instance.ResetNavLink.AddListener(EndEdit, false);
        }
    }

    private void OnDisable()
    {
        if (SingletonGeneric<CakeEdit>.Instance != null)
        {
            SingletonGeneric<CakeEdit>.Instance.ResetNavLink.RemoveListener(EndEdit);
        }
    }

    private void EndEdit()
    {
        // Events are ignored until the player data reports the cake as loaded.
        if (!SingletonGeneric<PlayerDataManager>.Instance.CakeLoadState)
        {
            return;
        }
        if (isStart)
        {
            MEC.Timing.KillCoroutines(base.gameObject, "ResetNav");
            MEC.Timing.RunCoroutine(WatingTime(), base.gameObject, "ResetNav");
        }
        else
        {
            MEC.Timing.RunCoroutine(WatingTime(), base.gameObject, "ResetNav");
        }
    }

    private void OnDestroy()
    {
        MEC.Timing.KillCoroutines(base.gameObject, "ResetNav");
    }

    private IEnumerator<float> WatingTime()
    {
        isStart = true;
        // After a fixed one-second delay, the loop yields one frame at a time while the character
        // is still on a nav link; it always yields at least once.
        yield return MEC.Timing.WaitForSeconds(1f);
        do
        {
            yield return float.NegativeInfinity;
        }
        while (SingletonGeneric<GameManager>.Instance.playerChar.isNavLinkMove);
        // The object stays off for 0.75 seconds, then is turned back on.
        activeObj.SetActive(value: false);
        yield return MEC.Timing.WaitForSeconds(0.75f);
        activeObj.SetActive(value: true);
        isStart = false;
    }
}
