/*
 * Debug button that parses the input field as an integer and sends it to GameManager's main cake
 * level-up debug call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDebugCakeLevel : MonoBehaviour
{
    public Button okB;
    public InputField bar;
    void Awake()
    {
        okB.onClick.AddListener(clickEvent);
    }

    private void clickEvent()
    {
        SingletonGeneric<GameManager>.Instance.MainCakeLevelUpDebug(Int32.Parse(bar.text));
    }
}
