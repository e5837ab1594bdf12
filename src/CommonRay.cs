// The game's UI hit check: whether the mouse or the first touch is over a UI object.
using UnityEngine;
using UnityEngine.EventSystems;

public static class CommonRay
{
    public static bool IsPointerOverUIObject()
    {
        EventSystem eventSystem = EventSystem.current;
        if (eventSystem == null)
        {
            return false;
        }
        if (Input.touchCount > 0)
        {
            return eventSystem.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
        }
        return eventSystem.IsPointerOverGameObject();
    }
}
