/*
 * Moves this object to target's position plus posOffse on every frame in MEC's LateUpdate segment,
 * starting one frame after Start. The coroutine stops once the target is destroyed.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowPos : MonoBehaviour
{
    [HideInInspector]
    public Vector3 posOffse = Vector3.zero;
    public Transform target;
    // Start is called before the first frame update
    void Start()
    {
        Timing.RunCoroutine(slowFollow(),Segment.LateUpdate, gameObject);
    }
    private void OnDestroy()
    {
        // The coroutine was tagged with gameObject in Start, so this call kills it along with the
        // object.
        Timing.KillCoroutines(gameObject);
    }
    IEnumerator<float> slowFollow()
    {
        yield return Timing.WaitForOneFrame;
        while (true)
        {
            // A destroyed target ends the follow.
            if (gameObject == null || target == null)
            {
                yield break;
            }
            this.transform.position = target.position + posOffse;
            yield return 0f;
        }
    }
}
