/*
 * A menu tab button that highlights itself when the game manager's current base-menu category
 * matches its own, and sets that category when clicked. While enabled it listens on the manager's
 * category-change event, so its highlight follows whatever category that event reports.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseMenuButtonToggle : BaseButton
{
    public MenuCategory ownCategory;
    public GameObject selectObj;
    public GameObject activeObj;


    protected override void OnEnable()
    {
        base.OnEnable();
        if(SingletonGeneric<GameManager>.Instance != null)
        {
            // Syncs the look at once, since the category may have changed while this tab was
            // disabled and unsubscribed.
            ChangeCategory(SingletonGeneric<GameManager>.Instance.CurrentBaseMenuCategory);
            SingletonGeneric<GameManager>.Instance.changeBaseMenuCategory.AddListener(ChangeCategory);
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (SingletonGeneric<GameManager>.Instance != null)
        {
            SingletonGeneric<GameManager>.Instance.changeBaseMenuCategory.RemoveListener(ChangeCategory);
        }
    }
    public void ChangeCategory(MenuCategory category)
    {
        if (ownCategory == category)
        {
            button.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
            activeObj.SetActive(true);
            selectObj.SetActive(true);
        }
        else
        {
            button.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
            activeObj.SetActive(false);
            selectObj.SetActive(false);
        }
    }

    public override void ClickButton()
    {
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL);
        // The tab does not repaint itself here; its highlight changes only through ChangeCategory.
        SingletonGeneric<GameManager>.Instance.CurrentBaseMenuCategory = ownCategory;
    }
}
