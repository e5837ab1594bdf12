/*
 * Each frame, puts this object at target plus the offset of the preset at currentOffsetNum;
 * ExecuteInEditMode runs this in the editor too.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class lookAtPreset
{
    public string name;
    public Vector3 offset;
}

[ExecuteInEditMode]
public class EditorLookAtTarget : SingletonGeneric<EditorLookAtTarget>
{

    public Transform target;
    [Space]
    public int currentOffsetNum;
    public List<lookAtPreset> preset;


    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (target != null)
            transform.position = target.position + preset[currentOffsetNum].offset;
    }
}
