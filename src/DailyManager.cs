/*
 * Shows the daily-reward calendar and pays the day's reward. One frame after Start it marks the
 * menu as open and loads the saved record; if one exists it waits for the server time, and a save
 * from another month or year starts over while otherwise the saved day index is kept. It fills
 * each day slot from the reward database, remembers the current day's reward and checks off
 * earlier days. OK pays that reward once, saves the next index with the server time, runs the
 * linked UI event and then returns to the title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BayatGames.Serialization.Formatters.Json;
using MEC;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public sealed class DailyManager : MonoBehaviour
{
    public Text dailyRewardText;
    public Image dailyIcon;
    public Button okButton;

    public UIControlButton uiEvent;
    private DailyRewardInfo rewardItem;

    public List<DailyUIInfo> rewardList; 

    private bool isClick;
    void Awake()
    {
        okButton.onClick.AddListener(OKEvent);
    }

    private void OnDestroy()
    {
        okButton.onClick.RemoveAllListeners();
    }

    // Start is called before the first frame update
    void Start()
    {
        Timing.RunCoroutine(InitReward());
    }

    IEnumerator<float> InitReward()
    {
        yield return Timing.WaitForOneFrame;

        SingletonGeneric<GameManager>.Instance.IsOnMenu = true;
        
        var dailyLoad = SingletonGeneric<PlayerDataManager>.Instance.LoadDaily();

        DailyBouns bounsInfo = new DailyBouns();
        bool isTimeLoad = false;

        if (dailyLoad != null)
        {
            DateTime prevTime = Convert.ToDateTime(dailyLoad["dayTime"].Value);
            
            // The server time arrives in a callback; the loop below waits for it before using dayNum.
            SingletonGeneric<FirebaseManager>.Instance.GetServerTime(dayTime =>
            {
                if (prevTime.Year != dayTime.Year || prevTime.Month != dayTime.Month)
                {
                    Debug.Log("Init Daily ");
                }
                else
                {
                    bounsInfo.dayNum = dailyLoad["dayNum"].AsInt;
                    bounsInfo.dayTime = dailyLoad["dayTime"].Value;
                    Debug.Log("Load Time" + bounsInfo.dayNum);
                }
                isTimeLoad = true;
            });

            // Polls once per frame until the callback sets isTimeLoad; nothing below runs before
            // that.
            while (!isTimeLoad)
            {
                yield return Timing.WaitForOneFrame;
            }
        }
        else
        {
            //새로하기
            Debug.Log("First Daily Reset");
        }

        Sprite itemSprite = null;
        // Walks the UI slots and reads the database entry at the same index, so the database needs
        // at least rewardList.Count entries.
        for (int i = 0; i < rewardList.Count; i++)
        {
            DailyRewardInfo rewardInfo = SingletonGeneric<GameDataBase>.Instance.Data.DaliyRewardDB[i];
            var amount = string.Empty;
            rewardList[i].dayText.text = string.Format("D - {0}", rewardInfo.Day);

            // Each of an entry's rewards overwrites the slot's icon and amount, so with several
            // rewards the last one is shown; a type other than heart or gem keeps the icon set
            // before it.
            foreach (var item in rewardInfo.RewardList)
            {
                if (item.reward_Type == MissionRewardType.Type_Heart)
                {
                    itemSprite = SingletonGeneric<GameManager>.Instance.heartImage;
                }
                else if (item.reward_Type == MissionRewardType.Type_Gem)
                {
                    itemSprite = SingletonGeneric<GameManager>.Instance.gemImage;
                }

                amount = item.reward_Amount.ToString();

                rewardList[i].dayIcon.sprite = itemSprite;
                rewardList[i].dayAmount.text = amount;
            }


            // Example: a saved dayNum of 2 makes slot 2 the day's reward shown in the main icon
            // and text, and checks off slots 0 and 1.
            if (i == bounsInfo.dayNum)
            {
                dailyIcon.sprite = itemSprite;
                dailyRewardText.text = amount;
                rewardItem = rewardInfo;
            }
            else if(i < bounsInfo.dayNum)
            {
                rewardList[i].SetDaily();
            }
        }

        yield return 0f;
    }

    void OKEvent()
    {
        // isClick is set at the first tap, so taps before the server time returns grant once.
        if (isClick) return;
        isClick = true;
        // The reward is paid and saved only when the server time comes back, and that time is
        // stored with the next index; e.g. with 7 slots, paying index 6 saves (6 + 1) % 7 = 0.
        SingletonGeneric<FirebaseManager>.Instance.GetServerTime(time =>
        {
            // Only the first reward entry is paid: hearts or gems.
            if (rewardItem.RewardList[0].reward_Type == MissionRewardType.Type_Heart) //heart
            {
                SingletonGeneric<PlayerDataManager>.Instance.PlayerAddMoney(rewardItem.RewardList[0].reward_Amount.ToString());
            }
            else if (rewardItem.RewardList[0].reward_Type == MissionRewardType.Type_Gem)
            {
                // Hearts go to PlayerAddMoney as a string and gems to PlayerAddGem after
                // int.Parse; any other type pays nothing but still advances the day.
                SingletonGeneric<PlayerDataManager>.Instance.PlayerAddGem(int.Parse(rewardItem.RewardList[0].reward_Amount));
            }
            //선정된 아이템 지급 카드는 0번임

            // The next day's entry is kept (SP_D) for the next start; after the last day, the first again.
            SingletonGeneric<PlayerDataManager>.Instance.Savefile.Save(CommonSaveString.Daily, JsonFormatter.SerializeObject(new DailyBouns
            {
                dayNum = (SingletonGeneric<GameDataBase>.Instance.Data.DaliyRewardDB.IndexOf(rewardItem) + 1) % rewardList.Count,
                dayTime = time.ToString()
            }));

            uiEvent.Event();
            Timing.RunCoroutine(OpenDelay());
        });
    }

    IEnumerator<float> OpenDelay()
    {
        // Waits for the UI animation started by uiEvent to finish, plus one frame, before
        // switching the Main UI to InitTitle.
        yield return Timing.WaitUntilDone(SingletonGeneric<UIManager>.Instance.animationControl.WhilePlaying());

        yield return Timing.WaitForOneFrame;

        SingletonGeneric<UIManager>.Instance.UISetAnimation("Main", "InitTitle");
    }
}
/// <summary>
/// One calendar slot; its check mark starts hidden and SetDaily shows it for days already claimed.
/// </summary>
public class DailyUIInfo : MonoBehaviour
{
    public Text dayText;
    public Image dayIcon;
    public Text dayAmount;
    public GameObject checkUI;

    private void Awake()
    {
        checkUI.SetActive(false);
    }

    public void SetDaily()
    {
        checkUI.SetActive(true);
    }
}
