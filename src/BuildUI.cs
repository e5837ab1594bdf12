/*
 * Keeps an object's local z aligned with the surface beneath it. IconPosSet casts a ray straight
 * down against the layers in mask and sets the local z to the hit collider's local z plus offset.
 * If useRayOffset is false or nothing is hit, the object stays where it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildUI : MonoBehaviour
{
    public GameObject activeIcon;

    public GameObject selectIndicator;

    public LayerMask mask;

    public float offset;

    public bool useRayOffset = true;

    public void IconPosSet()
    {
        if (!useRayOffset) return; 

        // The ray length is unlimited, so the 10f only scales the direction vector.
        if (Physics.Raycast(transform.position, Vector3.down * 10f, out var hitInfo, float.PositiveInfinity, mask))
        {
            Vector3 lp = transform.localPosition;
            lp.z = hitInfo.collider.transform.localPosition.z + offset;
            transform.localPosition = lp;
        }
    }
}
