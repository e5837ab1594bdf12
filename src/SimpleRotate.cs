/*
 * Spins the object every frame by pos degrees per second, 90 about Z by default.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour
{
    public Vector3 pos = new Vector3(0f, 0f, 90f);

    private void LateUpdate()
    {
        transform.Rotate(pos * Time.deltaTime);
    }
}
