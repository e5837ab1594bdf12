using System.Collections.Generic;
using UnityEngine;
using System;
using Malee;

/// <summary>
/// Class UITagManager
/// UI Tag List Manager.
/// </summary>
public class UITagManager : SingletonGeneric<UITagManager>
{
    /// <summary>
    /// Class UITagList
    /// </summary>
    [Serializable]
    public class UITagList : ReorderableArray<string>
    {
    }

    /// <summary>
    /// Tag list is edited as a reorderable list in the Inspector.
    /// </summary>
    [Reorderable(null,"Tag")] 
    public UITagList UITag;

    private void Awake()
    {
        // Registers this scene instance as the shared UITagManager.
        SingletonGeneric<UITagManager>.Instance = this;
    }
    
}
