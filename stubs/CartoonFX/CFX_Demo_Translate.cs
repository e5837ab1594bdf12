// Stand-in for the Cartoon FX demo mover that CFX_AutoStopLoopedEffect disables: moves its object along direction at speed each frame while enabled.
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public Vector3 direction = Vector3.forward;
    public float speed = 1f;

    void Update()
    {
        transform.position += direction * (speed * Time.deltaTime);
    }
}
