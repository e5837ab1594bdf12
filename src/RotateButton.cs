/*
 * Rotates the edited cake while held: pointer down enables rotation on CakeEdit in this button's
 * direction, and pointer up disables it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RotateButton : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
    public Dir dir;
    public void OnPointerDown(PointerEventData eventData)
    {
        if(SingletonGeneric<CakeEdit>.Instance != null)
        {
            SingletonGeneric<CakeEdit>.Instance.isRotEnable = true;
            SingletonGeneric<CakeEdit>.Instance.currentRotDir = dir;
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        SingletonGeneric<CakeEdit>.Instance.isRotEnable = false;
    }
}
