/*
 * Detects a long press: pointer down schedules OnLongPress after holdTime seconds, and releasing
 * the button or leaving it first cancels the call and raises onCancel. A holdTime of zero disables
 * the long press, but onCancel still fires on release.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PressCheckButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    [SerializeField]
    private float holdTime = 1f;
    [SerializeField] private bool isLoop;

    public UnityEvent onLongPress = new UnityEvent();
    public UnityEvent onCancel = new UnityEvent();

    public bool buttonPressed;

    private bool isInvoke;

    public void OnPointerDown(PointerEventData eventData)
    {
        buttonPressed = true;

        if(holdTime != 0f)
        {
            if (isLoop)
            {
                Invoke("OnLongPress", holdTime);
            }
            else
            {
                // Without looping, isInvoke blocks a new schedule until pointer up clears it after
                // a long press has fired.
                if (!isLoop && !isInvoke)
                {
                    Invoke("OnLongPress", holdTime);
                }
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (buttonPressed)
        {
            // onCancel is raised on every release after a press, even when the long press has
            // already fired.
            CancelInvoke("OnLongPress");
            onCancel?.Invoke();
        }
        buttonPressed = false;
        isInvoke = false;
    }

    /// <summary>
    /// Called by the event system when the pointer leaves the button: a held press is cancelled.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (buttonPressed)
        {


            CancelInvoke("OnLongPress");
            onCancel?.Invoke();
        }
    }

    void OnLongPress()
    {
        isInvoke = true;
        onLongPress?.Invoke();
    }
}
