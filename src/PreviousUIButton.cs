/*
 * Goes back to the previous UI, and clears the menu flag unless this is a popup's back button;
 * nothing happens when no UI manager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviousUIButton : BackButton
{
    public bool isPopUp;
    public bool isFade;
    public override void ClickButton()
    {
        if (SingletonGeneric<UIManager>.Instance != null)
        {
            if (SingletonGeneric<GameManager>.Instance != null && !isPopUp)
            {
                SingletonGeneric<GameManager>.Instance.IsOnMenu = false;
            }
            SingletonGeneric<UIManager>.Instance.UIPrevious(isFade);
        }
    }
}
