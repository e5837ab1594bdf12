/*
 * Keeps one Text in step with a player resource. On enable it subscribes to the PlayerDataManager
 * change signal that matches resourceType (gold, gems, or another resource keyed by resourcesUID)
 * and writes the current value at once. On disable it unsubscribes from that same signal. The text
 * is built in a reused FastString buffer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerResourceText : MonoBehaviour
{
    /// <summary>
    /// Read both when subscribing and when unsubscribing, so change it only while the component is
    /// disabled, or the listener added first stays attached.
    /// </summary>
    public ResourceType resourceType;
    public Text resourceText;

    [Space]
    public string resourcesUID;

    

    void OnEnable()
    {
        if (resourceType == ResourceType.Gold)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.AddListener(ChangeGold);
            ChangeGold();
        }else if(resourceType == ResourceType.Gem)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGem.AddListener(ChangeGem);
            ChangeGem();
        }
        else
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeOtherResource.AddListener(ChangeOtherResources);
            ChangeOtherResources(resourcesUID);
        }
    }

    void OnDisable()
    {
        if (SingletonGeneric<PlayerDataManager>.Instance != null)
        {
            if (resourceType == ResourceType.Gold)
            {
                SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.RemoveListener(ChangeGold);
            }
            else if (resourceType == ResourceType.Gem)
            {
                SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGem.RemoveListener(ChangeGem);
            }
            else
            {
                SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeOtherResource.RemoveListener(ChangeOtherResources);
            }
        }
    }

    FastString fastStr = new FastString(16);
    void ChangeGold()
    {
        fastStr.Set(SingletonGeneric<GameManager>.Instance.MoneyUnit(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney()));
        resourceText.text = fastStr.ToString();
    }

    void ChangeGem()
    {
        // Gems are shown as the plain integer, without the MoneyUnit formatting used for gold and
        // other resources.
        fastStr.Clear();
        fastStr.Append(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetGemAmount().ToString());
        resourceText.text = fastStr.ToString();
    }

    void ChangeOtherResources(string uid)
    {
        // Events for any uid other than resourcesUID leave the text unchanged.
        if (resourcesUID == uid)
        {
            fastStr.Clear();
            fastStr.Append(SingletonGeneric<GameManager>.Instance.MoneyUnit(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetResources(uid)));
            resourceText.text = fastStr.ToString();
        }
    }


}
