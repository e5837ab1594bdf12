/*
 * Hides the image object while CakeEdit's edit mode is on and shows it again when edit mode ends,
 * listening to that singleton's two events from Start until OnDestroy removes them.
 */
using UnityEngine;

public class CreateFactoryIcon : MonoBehaviour {
    public GameObject image;

    void Start () {
        SingletonGeneric<CakeEdit>.Instance.StartEditMode.AddListener(OnEdit);
        SingletonGeneric<CakeEdit>.Instance.EndEditMode.AddListener(EndEdit);
    }

    private void OnDestroy()
    {
        if ( SingletonGeneric<CakeEdit>.Instance != null)
        {
            SingletonGeneric<CakeEdit>.Instance.StartEditMode.RemoveListener(OnEdit);
            SingletonGeneric<CakeEdit>.Instance.EndEditMode.RemoveListener(EndEdit);
        }
    }

    private void OnEdit()
    {
        image.SetActive(false);
    }

    private void EndEdit()
    {
        image.SetActive(true);
    }
}
