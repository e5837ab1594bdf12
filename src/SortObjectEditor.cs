/*
 * Inspector buttons clear the children or lay them out in a line, with an option to rename each
 * child as SortingName plus its one-based index.
 */
using UnityEngine;
using BasicTools.ButtonInspector;

public class SortObjectEditor : MonoBehaviour {

    [Button("Get Obj", "GetObj")]
    public bool get;

    [Button("Clear", "RemoveALL")]
    public bool clear;

    public Vector3 sortDirection;
    Vector3 distance;

    public bool useSortName;
    public string SortingName = "";
    public void RemoveALL()
    {
        transform.ClearImmediate();
    }

    public void GetObj()
    {
        distance = Vector3.zero;
        // Going from last to first puts the last child at the origin: with three children and
        // sortDirection (1,0,0), child 2 is at x 0, child 1 at x 1 and child 0 at x 2.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var temObj = transform.GetChild(i).gameObject;
            temObj.transform.localPosition = Vector3.zero;
            temObj.transform.localPosition = distance;
            distance += sortDirection;

            if (useSortName)
            {
                temObj.gameObject.name = SortingName + (i + 1);
            }
        }
    }
}
