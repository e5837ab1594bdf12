/*
 * Holds a RectTransform, falling back to this object's own in Awake.
 */
using UnityEngine;

public class SafeAreaReSize : MonoBehaviour
{
    public RectTransform uiTransform;

    private void Awake()
    {
        if(uiTransform == null)
        {
            uiTransform = GetComponent<RectTransform>();
        }
    }
}
