/*
 * Holds a player's skill state and runs two independent countdowns as MEC coroutines.
 * StartCoolTime lowers CurrentCoolTime each frame and dispatches coolTimeEnd at zero or below;
 * StartSubCoolTime does the same with SubCoolTime, then runs the given callback and dispatches
 * GameManager's heartGenChangeEvent. Each start call begins a separate coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using Sigtrap.Relays;
using MEC;
using System.Collections.Generic;

[Serializable]
public class PlayerSkillState {
    /// <summary>
    /// SkillUseTime and SubCoolTime are not set here, so they start as null and 0.
    /// </summary>
    public PlayerSkillState(string uID, int category, int level, float currentCoolTime, int useLevel) {
        this.UID = uID;
        this.Category = category;
        this.Level = level;
        this.CurrentCoolTime = currentCoolTime;
        this.UseSkillLevel = useLevel;
    }

    public string UID { get; set; }
    
    public int Category { get; set; }

    public int Level { get; set; }

    public string SkillUseTime { get; set; }

    public int UseSkillLevel { get; set; }

    public float CurrentCoolTime { get; set; }

    public float SubCoolTime { get; set; }

    public Relay coolTimeEnd = new Relay();
    
    public void StartCoolTime() {
        Timing.RunCoroutine(UpdateCoolTime());
    }

    IEnumerator<float> UpdateCoolTime() {
        while (true) {
            // Subtracts before checking, so a cooldown already at or below zero still ends on the
            // first step.
            this.CurrentCoolTime -= Time.deltaTime;
            if (this.CurrentCoolTime <= 0) {
                coolTimeEnd.Dispatch();
                break;
            }

            yield return 0;
        }

        yield return 0;
    }

    public void StartSubCoolTime(Action subCoolTimeEnd) {
        Timing.RunCoroutine(UpdateSubCoolTime(subCoolTimeEnd));
    }

    IEnumerator<float> UpdateSubCoolTime(Action subCoolTimeEnd) {
        while (true) {
            this.SubCoolTime -= Time.deltaTime;
            if (this.SubCoolTime <= 0) {
                // Without a callback the countdown ends silently and heartGenChangeEvent is not
                // dispatched.
                if (subCoolTimeEnd == null) {
                    break;
                }

                subCoolTimeEnd?.Invoke();
                SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.Dispatch();
                break;
            }

            yield return 0;
        }

        yield return 0;
    }
}
