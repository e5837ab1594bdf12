/*
 * Shows a pooled floating label with an icon and a "+ amount" text over a world-space target,
 * either at once or after a delay run as a MEC coroutine. Both paths spawn a copy of the
 * UIManager's floating item, parent it under the canvas and place it at the target's screen
 * position plus offset. They then turn on following so the label tracks the target every frame,
 * and schedule its return to the pool.
 */
using Lean.Pool;
using MEC;
using System.Collections.Generic;
using UnityEngine;

public class FloatingTextManager : SingletonGeneric<FloatingTextManager> {

    public GameObject canvas;

    public Vector3 offset;
    /// <summary>
    /// Sets the shared Instance so callers reach this object through SingletonGeneric.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }


    
    public void CreatePop(Sprite image, string text, Transform pos, float delay = 0)
    {
        // The game-start and mission-cake check runs only when CreatePop is called; a delayed
        // label is not checked again when it fires.
        if(SingletonGeneric<GameManager>.Instance.IsGameStart == false || 
            SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
        {
            return;
        }

        if (delay <= 0)
        {
            var popUp = LeanPool.Spawn(SingletonGeneric<UIManager>.Instance.floatingItem).GetComponent<GenItemPopUp>();
            popUp.SetText("+ " + SingletonGeneric<GameManager>.Instance.MoneyUnit(text));
            popUp.SetImage(image);
            // With worldPositionStays false the parent's space is not compensated for, so the
            // screen placement comes from InitPos just below.
            popUp.transform.SetParent(canvas.transform, false);
            popUp.InitPos(pos.position, offset);
            popUp.transform.rotation = Quaternion.identity;
            popUp.offsetPos = offset;
            popUp.followTargetPos = pos;
            popUp.isFollowTarget = true;
            popUp.Desapwn();
        }
        else
        {
            Timing.RunCoroutine(DelayPop(image, text, pos, delay));
        }
    }

    IEnumerator<float> DelayPop(Sprite image, string text, Transform pos, float delay = 0)
    {
        // The target's position is read after the delay, so a target destroyed by then gets no label.
        yield return Timing.WaitForSeconds(delay);

        if (pos == null)
            yield break;

        var popUp = LeanPool.Spawn(SingletonGeneric<UIManager>.Instance.floatingItem).GetComponent<GenItemPopUp>();
        popUp.SetText("+ " + SingletonGeneric<GameManager>.Instance.MoneyUnit(text));
        popUp.SetImage(image);
        popUp.transform.SetParent(canvas.transform, false);
        popUp.InitPos(pos.position, offset);
        popUp.transform.rotation = Quaternion.identity;
        popUp.offsetPos = offset;
        popUp.followTargetPos = pos;
        popUp.isFollowTarget = true;
        popUp.Desapwn();
        yield return 0;
    }
}
