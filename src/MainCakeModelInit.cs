/*
 * When a cake model loads, Awake hands the character spawn point, camera start point and random
 * spawn positions to GameManager and marks the cake loaded in PlayerDataManager; without
 * GameManager nothing is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainCakeModelInit : MonoBehaviour
{
    public List<Vector3> randomGenPosList = new List<Vector3>();
    public Transform startPosition;
    public Transform cameraStartPosition;

    private void Awake()
    {
        if (SingletonGeneric<GameManager>.Instance != null)
        {
            SingletonGeneric<GameManager>.Instance.charGenPos = startPosition;
            SingletonGeneric<GameManager>.Instance.cameraStartPos = cameraStartPosition;
            SingletonGeneric<PlayerDataManager>.Instance.CakeLoadState = true;
            SingletonGeneric<GameManager>.Instance.randomGenPos = randomGenPosList;
        }
    }
}
