/*
 * Controls an open build bar and closes it on Escape or on a click that lands outside any UI
 * element. Closing sets IsClose so later input is ignored, clears the editor's build-UI flag and
 * fires the linked UIControlButton's event. Disabling the object resets both flags for the next
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateBarUI : MonoBehaviour
{
    public Text nameText;
    public Text descriptionText;
    public UIControlButton levelUpButton;
    public UIControlButton createButton;
    public UIControlButton buttonEvent;
    
    CreateBuild selectBuild;
    [HideInInspector]
    public CanvasGropuFadeEvent fade;


    private bool isClose;
    [HideInInspector]
    public bool isOpen;


    private void Awake()
    {
        fade = GetComponent<CanvasGropuFadeEvent>();
    }
    public CreateBuild SelectBuild { get => selectBuild; set => selectBuild = value; }
    public bool IsClose { get => isClose; set => isClose = value; }

    public void Update()
    {
        if (IsClose)
            return;

        // Input is ignored while any UI animation is running.
        if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // Clicks on UI, the bar's own buttons included, keep it open.
            if (CommonRay.IsPointerOverUIObject())
                return;

            CloseEvent();
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseEvent();
        }
    }

    public void CloseEvent()
    {
        IsClose = true;
        SingletonGeneric<CakeEdit>.Instance.isOnBuildUI = false;
        buttonEvent.Event();
    }

    private void OnEnable()
    {
        isOpen = true;
    }

    private void OnDisable()
    {
        isOpen = false;
        IsClose = false;
    }
}
