/*
 * Plain holder carrying one main cake UID string.
 */
using UnityEngine;

public class MainCakeUIData
{
    public string maincakeUID;
}
