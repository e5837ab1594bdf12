/*
 * Turns on a set of objects one after another in random order. Awake takes the children when the
 * inspector array is empty. SetRandomActive starts an MEC coroutine that shuffles the array in
 * place and then activates one object per step. Nothing here switches objects off again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MEC;
public class ObjectRandomSetActive : MonoBehaviour
{
    public GameObject[] gameObjectsArray;

    void Awake()
    {
        if (gameObjectsArray.Length == 0)
        {
            // The children's objects, found through their Transforms, without this object itself.
            gameObjectsArray = this.GetComponentsInChildren<Transform>(true).Where(t => t != transform).Select(t => t.gameObject).ToArray();
        }
    }

    public void SetRandomActive()
    {
        Timing.RunCoroutine(RandomActive());
    }

    IEnumerator<float> RandomActive()
    {
        ShuffleArray(gameObjectsArray);

        int index = 0;
        while(true)
        {
            // Each object waits 0.015 s before it is activated, and yield return 0f adds a frame
            // between objects. So ten objects take roughly 0.15 s plus nine frames.
            yield return Timing.WaitForSeconds(0.015f);
            gameObjectsArray[index].SetActive(true);
            index++;
            if (index >= gameObjectsArray.Length)
            {
                yield break;
            }
            yield return 0f;
        }
    }

    public void ShuffleArray<T>(T[] array )
    {
        // Makes one swap per element between two indices drawn with Random.Range's exclusive upper
        // bound. Both indices lie in 0..Length-1 and may be equal, which leaves the order
        // unchanged for that step.
        int random1, random2;
        T tmp;
        for (int index = 0; index < array.Length; index++)
        {
            random1 = UnityEngine.Random.Range(0, array.Length);
            random2 = UnityEngine.Random.Range(0, array.Length);

            tmp = array[random1];
            array[random1] = array[random2];
            array[random2] = tmp;
        }
    }
}
