/*
 * Hides every object in disableObj when CakeEdit.Instance raises StartEditMode and reactivates
 * them on EndEditMode. The listeners are added in Start only if that instance already exists;
 * otherwise the objects are never toggled.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditDisableObject : MonoBehaviour
{
    public List<GameObject> disableObj;
    // Start is called before the first frame update
    void Start()
    {
        if(CakeEdit.Instance != null)
        {
            CakeEdit.Instance.StartEditMode.AddListener(ActiveEvent);
            CakeEdit.Instance.EndEditMode.AddListener(DisableEvent);
        }
    }
    private void ActiveEvent()
    {
        foreach (var obj in disableObj)
        {
            obj.SetActive(false);
        }
    }
    private void DisableEvent()
    {
        foreach (var obj in disableObj)
        {
            obj.SetActive(true);
        }
    }
}
