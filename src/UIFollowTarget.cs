/*
 * Keeps this UI element over a world object by placing it at the object's screen point each
 * LateUpdate, using the GameManager main camera. With no target, it follows the pointer while its
 * Image has a nonzero fill.
 */
using UnityEngine;

/// <summary>
/// Class <c>UIFollowTarget</c>
/// UI Follow Position Class.
/// </summary>
public class UIFollowTarget : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image image;
    [SerializeField] private RectTransform rectTrans;

    /// <summary>
    /// Target Item
    /// </summary>
    public Transform targetPos;
    
    /// <summary>
    /// Awake
    /// </summary>
    private void Awake()
    {
        // Serialized references are optional; missing ones fall back to components on the same
        // object.
        if(rectTrans==null) rectTrans = GetComponent<RectTransform>();
        if(image==null) image = GetComponent<UnityEngine.UI.Image>();
    }

    /// <summary>
    /// LateUpdate
    /// </summary>
    private void LateUpdate()
    {
        if (targetPos != null)
        {
            // Screen pixels are assigned directly as position, which lines up on a screen space
            // overlay canvas. LateUpdate places it after the target has moved that frame.
            rectTrans.position = RectTransformUtility.WorldToScreenPoint(SingletonGeneric<GameManager>.Instance.mainCamera,targetPos.position); }
        else if(image!=null && image.fillAmount != 0)
        {
            // With a fill of 0, or no Image, the element stays where it last was.
            rectTrans.position = Input.mousePosition;
        }
    }
}
