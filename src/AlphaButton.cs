/*
 * Makes the attached UI Image ignore clicks on pixels whose alpha is below 0.1.
 */
using UnityEngine;

public class AlphaButton : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityEngine.UI.Image>().alphaHitTestMinimumThreshold = 0.1f;
    }

}
