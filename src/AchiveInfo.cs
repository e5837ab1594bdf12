/*
 * Achievement record built on the shared mission and achievement base; it adds a uid and a
 * progress value, and SetProgress writes the same field that CurrentProcess exposes.
 */
using System;
using MessagePack;
using UnityEngine;

[Serializable]
[MessagePackObject(true)]
public class AchiveInfo : MissionAchBase
{
    string uid;
    public string Uid
    {
        get
        {
            return uid;
        }

        set
        {
            uid = value;
        }
    }

    // 업적은 상호배타적. 현 상황에선 달성 / 미달성만 확인
    int currentProcess = 1;

    public int CurrentProcess
    {
        get
        {
            return currentProcess;
        }

        set
        {
            currentProcess = value;
        }
    }

    /// <summary>
    /// Replaces the base no-op so that progress lands in CurrentProcess; GetProgress is not
    /// overridden, so it still returns the base value of 1.
    /// </summary>
    public override void SetProgress(int value)
    {
        currentProcess = value;
    }
}
