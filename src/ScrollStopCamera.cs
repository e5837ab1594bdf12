/*
 * Raises the camera handler's IsStopCameraScroll flag when a drag on this UI element begins and
 * clears it when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollStopCamera : MonoBehaviour, IBeginDragHandler,IEndDragHandler
{
  public void OnBeginDrag(PointerEventData eventData)
  {
    SingletonGeneric<CameraHandler>.Instance.IsStopCameraScroll = true;
  }

  public void OnEndDrag(PointerEventData eventData)
  {
    SingletonGeneric<CameraHandler>.Instance.IsStopCameraScroll = false;
  }
}
