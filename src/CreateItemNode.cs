/*
 * A clickable grid entry holding ids, an unlock level, an item type and a price number, which can
 * be switched between usable and locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateItemNode : BaseButton
{
    public int UID { get; set; }

    public int ID { get; set; }

    public int UnlockLevel { get; set; }

    [Space]
    public Image iconImage;

    [Space]
    public GameObject unlockImage;

    public Text unlockText;

    public int ItemType
    {
        get
        {
            return itemType;
        }
        set
        {
            itemType = value;
        }
    }

    public int PriceTextNum
    {
        get
        {
            return priceTextNum;
        }
        set
        {
            priceTextNum = value;
        }
    }

    /// <summary>
    /// Passing false marks the node inactive so ClickButton ignores clicks, disables the base
    /// button and shows the lock overlay; true reverses all three.
    /// </summary>
    public void ActiveState(bool state)
    {
        if (state)
        {
            isDeactive = false;
            IsActiveButton(true);
            unlockImage.gameObject.SetActive(false);
            return;
        }
        isDeactive = true;
        IsActiveButton(false);
        unlockImage.gameObject.SetActive(true);
    }

    public override void ClickButton()
    {
        if (isDeactive)
        {
            return;
        }
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_NORMAL, true, 1f);
        Event();
    }

    private void Event()
    {
        if (ItemType == -1)
        {
            return;
        }
    }

    /// <summary>
    /// Starts at -1, the value Event treats as no item and returns on.
    /// </summary>
    private int itemType = -1;
    private int priceTextNum;
    private bool isDeactive;
}
