/*
 * Debug buttons that pass the input field text to PlayerDataManager's add-money and decrease-money
 * calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDebugHeart : MonoBehaviour
{
    public Button plusButton;
    public Button minusButton;
    public InputField valueSlider;

    void Awake()
    {
        plusButton.onClick.AddListener(PlusMoney);
        minusButton.onClick.AddListener(MinusMoney);
    }

    private void PlusMoney()
    {
        // Parsing first means non-integer text throws before any money is added; the minus path
        // passes the raw text as is.
        int convert = Int32.Parse(valueSlider.text);
        string convertString = convert.ToString();
        SingletonGeneric<PlayerDataManager>.Instance.PlayerAddMoney(convertString);
    }

    private void MinusMoney()
    {
        string convertString = valueSlider.text;
        SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseMoney(convertString);
    }
}
