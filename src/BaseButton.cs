/*
 * Abstract base that routes a Button's onClick to the overridable ClickButton.
 * isDisableEventRemove chooses when that listener is attached. When it is true, the listener is
 * added on every enable and removed on every disable. When it is false, the listener is added once
 * in Awake. isClick is cleared on each enable and disable, and subclasses use it together with
 * isOnlyOnes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public abstract class BaseButton : MonoBehaviour
{
    public bool isOnlyOnes;
    public bool isDisableEventRemove = true;

    protected Button button;
    protected bool isClick;

    protected virtual void Awake()
	{
        button = GetComponent<Button>();
        // With isDisableEventRemove false, the listener stays while the object is disabled and is
        // only cleared by OnDestroy.
        if (!isDisableEventRemove)
        {
            button?.onClick.AddListener(ClickButton);
        }
    }

	protected virtual void OnEnable()
    {
        isClick = false;
        if (isDisableEventRemove)
        {
            button?.onClick.AddListener(ClickButton);
        }
    }

    protected virtual void OnDisable()
    {
        isClick = false;
        if (isDisableEventRemove)
        {
            // Only ClickButton is removed; listeners that other scripts added stay.
            button?.onClick.RemoveListener(ClickButton);
        }
    }

    public void IsActiveButton(bool state)
	{
        if (button != null)
        {
            button.interactable = state;
        }
    }
    protected virtual void OnDestroy()
	{
        // This clears every listener on the Button, including ones added by other scripts.
        button?.onClick.RemoveAllListeners();
    }
    public virtual void ClickButton() { }

    public Button GetButton 
	{
        get 
		{
            // Looks the component up lazily, so callers that run before Awake still get the
            // Button.
            if (button == null)
            {
                button = GetComponent<Button>();
            }

            return button;
        }
    }
}
