/*
 * Holds the references for a building's level-up panel; the only behaviour wired here is the exit
 * button, which closes the panel.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class HeartResourceBar : MonoBehaviour
{
    public Text buildNameText;

    public Text levelText;
    public Text nextLevelText;

    public Text currentHeartGenText;

    [Space]
    public Slider levelSlider;
    
    [Space]
    public Button levelupButton;
    public Text levelPriceText;
    public Text nextHeartGenText;

    [Space]
    public Image buildIcon;

    [Space]
    public Button exitButton;

    [SerializeField] private UIControlButton buttonEvent;

    [HideInInspector]
    public bool isOpen = false;

    ResourceBuild selectBuild;

    void Awake()
    {
        exitButton.onClick.AddListener(CloseResourceBar);
    }

    /// <summary>
    /// Closing clears the open flags here and on CakeEdit, fires the attached button event and
    /// drops every listener on the level-up button.
    /// </summary>
    void CloseResourceBar()
    {
        isOpen = false;
        SingletonGeneric<CakeEdit>.Instance.isOnBuildUI = false;
        buttonEvent.Event();
        levelupButton.onClick.RemoveAllListeners();
    }

}
