/*
 * Shared record for missions and achievements, serialized by MessagePack with property names as
 * keys. The public properties expose the private fields. GetTitleNameDic picks a title from
 * TitleDic for the current localization language, and GetProgress and SetProgress are virtual
 * hooks; AchiveInfo overrides only SetProgress.
 */
using UnityEngine;
using System;
using MessagePack;
using System.Collections.Generic;

[Serializable]
[MessagePackObject(true)]
public class MissionAchBase
{
    int isClear;
    string id;
    string messageDescription;        
    string messageGetTime;

    /// <summary>
    /// -1 is the mail code, as noted beside MissionInfo's type constants; values 1 to 13 name the
    /// mission kinds.
    /// </summary>
    int type_Mission = -1;
    /// <summary>
    /// The amount and the current count are held as strings, both starting at "0".
    /// </summary>
    string type_Amount = "0";
    int type_UID = 0;
    string googleAch;
    string iosAch;

    // UI 출력 텍스트를 다국어 처리하기 위한 요소
    Dictionary<string, string> titleDic = new Dictionary<string, string>();
    /// <summary>
    /// Both collections start empty rather than null, but their setters accept whatever is
    /// assigned, including null.
    /// </summary>
    List<rewardInfo> rewardList = new List<rewardInfo>();

    string currentCount = "0";

    int isReceive;

    public int Type_UID
    {
        get
        {
            return type_UID;
        }

        set
        {
            type_UID = value;
        }
    }

    public int Type_Mission
    {
        get
        {
            return type_Mission;
        }

        set
        {
            type_Mission = value;
        }
    }

    public string Type_Amount
    {
        get
        {
            return type_Amount;
        }

        set
        {
            type_Amount = value;
        }
    }

    public string ID
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }

    /// <summary>
    /// The getter writes "0" back whenever the stored value is null or empty, so readers never
    /// receive either.
    /// </summary>
    public string CurrentCount
    {
        get
        {
            if(string.IsNullOrEmpty(currentCount))
            {
                currentCount = "0";
            }

            return currentCount;
        }

        set
        {
            currentCount = value;
        }
    }

    public List<rewardInfo> RewardList
    {
        get
        {
            return rewardList;
        }

        set
        {
            rewardList = value;
        }
    }

    public int IsClear
    {
        get
        {
            return isClear;
        }

        set
        {
            isClear = value;
        }
    }
  
    public string MessageDescription
    {
        get
        {
            return messageDescription;
        }

        set
        {
            messageDescription = value;
        }
    }

    public int IsReceive
    {
        get
        {
            return isReceive;
        }

        set
        {
            isReceive = value;
        }
    }

    public string MessageGetTime
    {
        get
        {
            return messageGetTime;
        }

        set
        {
            messageGetTime = value;
        }
    }

    public string GoogleAch
    {
        get
        {
            return googleAch;
        }

        set
        {
            googleAch = value;
        }
    }

    public Dictionary<string, string> TitleDic
    {
        get
        {
            return titleDic;
        }

        set
        {
            titleDic = value;
        }
    }

    /// <summary>
    /// Each language maps to its own key: English to "English", Korea to "Korea", Japanese to "JP",
    /// Chinese to "CN". A missing key or any other language yields string.Empty instead of a lookup
    /// exception.
    /// </summary>
    public string GetTitleNameDic()
    {
        if (Assets.SimpleLocalization.LocalizationManager.Language == GameLanguageList.English)
        {
            if(titleDic.ContainsKey("English"))
            {
                return TitleDic["English"];
            }
            else
            {
                return string.Empty;
            }
            
        }
        else if (Assets.SimpleLocalization.LocalizationManager.Language == GameLanguageList.Korea)
        {
            if (titleDic.ContainsKey("Korea"))
            {
                return TitleDic["Korea"];
            }
            else
            {
                return string.Empty;
            }
        }
        else if (Assets.SimpleLocalization.LocalizationManager.Language == GameLanguageList.Japanese)
        {
            if (titleDic.ContainsKey("JP"))
            {
                return TitleDic["JP"];
            }
            else
            {
                return string.Empty;
            }
        }
        else if (Assets.SimpleLocalization.LocalizationManager.Language == GameLanguageList.Chinese)
        {
            if (titleDic.ContainsKey("CN"))
            {
                return TitleDic["CN"];
            }
            else
            {
                return string.Empty;
            }  
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The base returns 1 for every record.
    /// </summary>
    public virtual int GetProgress()
    {
        return 1;
    }

    /// <summary>
    /// Does nothing here; AchiveInfo's override stores the value in CurrentProcess.
    /// </summary>
    public virtual void SetProgress(int value)
    {

    }
}
