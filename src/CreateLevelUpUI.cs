/*
 * Holds only inspector-assigned references for a level-up panel, such as its fade group,
 * animation, texts, resource rows, a previous item node and the level-up button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateLevelUpUI : MonoBehaviour
{
    public CanvasGropuFadeEvent CreatePanel;

    [Space]
    public Animation anim;

    [Space]
    public Text buildNameText;

    [Space]
    public Text levelText;

    [Space]
    public Text levelUpPriceText;

    [Space]
    public List<CreateSourceUI> sourceUI;

    public CreateItemNode prevItemNode;

    [Space]
    public Button levelUpButtonUI;
}
