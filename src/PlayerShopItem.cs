/*
 * Counts a shop item's cooldown down by frame time in an MEC coroutine, then invokes
 * coolTimeCallBack, if set.
 */
using System;
using System.Collections;
using UnityEngine;
using MEC;
using System.Collections.Generic;

[Serializable]
[MessagePack.MessagePackObject(true)]
public class PlayerShopItem {
    public Action coolTimeCallBack;
    private float coolTime = 0;
    public float CoolTime { get { return coolTime; } set { coolTime = value; } }

    public void startCoolTime() {
        Timing.RunCoroutine(itemCoolTime());
    }

    IEnumerator<float> itemCoolTime() {
        // A cooldown already at zero or below skips the loop and calls back on the first step.
        while (this.CoolTime > 0) {
            CoolTime -= Time.deltaTime;
            yield return 0;
        }

        coolTimeCallBack?.Invoke();
        yield return 0;
    }
}
