using Lean.Pool;
using MEC;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns pooled "+amount" labels that follow a world object on screen.
/// </summary>
public class FloatingTextManager : SingletonGeneric<FloatingTextManager> {

    public GameObject canvas;

    public Vector3 offset;
    private void Awake()
    {
        Instance = this;
    }


    
    public void CreatePop(Sprite image, string text, Transform pos, float delay = 0)
    {
        // No labels before the game starts or while a mission cake is active.
        if(SingletonGeneric<GameManager>.Instance.IsGameStart == false || 
            SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
        {
            return;
        }

        // Zero or negative delay spawns now; otherwise a coroutine waits first.
        if (delay <= 0)
        {
            var obj = LeanPool.Spawn(SingletonGeneric<UIManager>.Instance.floatingItem).GetComponent<GenItemPopUp>();
            obj.SetText("+ " + SingletonGeneric<GameManager>.Instance.MoneyUnit(text));
            obj.SetImage(image);
            obj.transform.SetParent(canvas.transform, false);
            obj.InitPos(pos.position, offset);
            obj.transform.rotation = Quaternion.identity;
            obj.offsetPos = offset;
            obj.followTargetPos = pos;
            obj.isFollowTarget = true;
            obj.Desapwn();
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

        var obj = LeanPool.Spawn(SingletonGeneric<UIManager>.Instance.floatingItem).GetComponent<GenItemPopUp>();
        obj.SetText("+ " + SingletonGeneric<GameManager>.Instance.MoneyUnit(text));
        obj.SetImage(image);
        obj.transform.SetParent(canvas.transform, false);
        obj.InitPos(pos.position, offset);
        obj.transform.rotation = Quaternion.identity;
        obj.offsetPos = offset;
        obj.followTargetPos = pos;
        obj.isFollowTarget = true;
        obj.Desapwn();
        yield return 0;
    }
}
