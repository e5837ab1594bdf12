/*
 * Holds inspector references to a grid item prefab, its parent and a scroll view.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaboUIManager : MonoBehaviour
{
    public GameObject gridItemPrefab;
    public Transform gridParents;
    public ScrollRect laboScroll;
}
