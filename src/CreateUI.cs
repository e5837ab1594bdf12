/*
 * Holds inspector references for the creation panel: its fade group, item grid parent, title text,
 * item prefab and level-up button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateUI : MonoBehaviour
{
    public CanvasGropuFadeEvent CreatePanel;

    [Space]
    public Transform gridPanel;

    [Space]
    public Text titleNameText;

    [Space]
    public GameObject CreateItemPrefab;

    [Space]
    public Button levelUpButton;
}
