/*
 * Tints the listed Text elements with the UI manager's hover color while a pointer is held down on
 * this object, and restores the normal color on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonTextColor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text[] changeText;

    public void OnPointerDown(PointerEventData eventData)
    {
        foreach (Text c in changeText)
        {
            c.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        foreach (Text c in changeText)
        {
            c.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
        }
    }
}
