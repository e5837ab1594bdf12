using UnityEngine;
using UnityEngine.UI;

public class FactoryResource : MonoBehaviour
{
    public Image iconImage;
    public UIControlButton buttonEvent;
    // Start is called before the first frame update
    void Start()
    {
        // Falls back to a UIControlButton on the same object when none is assigned.
        if(buttonEvent == null)
        {
            buttonEvent = GetComponent<UIControlButton>();
        }
    }
}
