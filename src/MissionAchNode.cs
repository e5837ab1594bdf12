/*
 * Drives one row of the mission, achievement or message list: it shows an entry's title, progress
 * and rewards, listens to game events that advance the entry's count, and pays out rewards when
 * the player claims. The CurrentMissionState setter is the hub. Empty builds the row through
 * InitUI, Clear unsubscribes the progress listener and arms the button, and RewardGet grants
 * rewards. SetEvent and RemoveEvent attach or detach at most one handler, chosen by
 * targetMission.Type_Mission. Each handler updates CurrentCount, refreshes the label and calls
 * CheckGetItemComplete. For achievements, ClearUI then swaps targetMission for the next step of
 * its chain, or finishes the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lean.Pool;
using Assets.SimpleLocalization;
using MEC;

public class MissionAchNode : MonoBehaviour
{
    /// <summary>
    /// Sets the kind of row. Message rows pay and despawn on claim, Achive rows advance through a
    /// chain of steps, and Mission rows finish after one claim. It also picks which alert is raised
    /// on Clear.
    /// </summary>
    public AlertType nodeType;
    public Text titleText;
    public Button button;
    public Text buttonText;
    /// <summary>
    /// Container that InitUI empties and refills with one pooled RewardNode per reward.
    /// </summary>
    public Transform rewardContens;
    /// <summary>
    /// The entry being tracked. Its CurrentCount is a numeric string compared against Type_Amount.
    /// For Achive rows ClearUI replaces it with the next step, and both AchiveBuff and ClearUI cast
    /// it to AchiveInfo.
    /// </summary>
    public MissionAchBase targetMission;

    /// <summary>
    /// Set when a row is restored from saved data. In that case reaching Clear raises no alert, and
    /// ClearUI does not advance the achievement step.
    /// </summary>
    public bool isClearLoad;
    /// <summary>
    /// Backing field. ClearEvent writes it directly to skip the setter's payout and styling.
    /// </summary>
    private MissionState currentMissionState;
    /// <summary>
    /// Each assignment runs the side effects of the new state, even when the value is unchanged, so
    /// every assignment of RewardGet grants the rewards. GetReward is the gate that allows this
    /// only from Clear.
    /// </summary>
    public MissionState CurrentMissionState
    {
        get { return currentMissionState; }
        set
        {
            currentMissionState = value;
            if (currentMissionState == MissionState.Empty)
            {
                // Empty means a fresh, unfinished row with a disabled button. InitUI may move it
                // straight on to Clear if the count already meets the target.
                buttonText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
                button.image.sprite = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
                button.interactable = false;
                InitUI();
            }
            else if (currentMissionState == MissionState.RewardGet)
            {

                if (ButtonText != null)
                {
                    ButtonText.text = LocalizationManager.Localize("Mission_RewardText");
                }

                //구글 업적 텍스트
                if( targetMission != null && !string.IsNullOrEmpty(targetMission.GoogleAch))
                {
                    // Unlocks the linked Google Play achievement when the entry names one.
                    SingletonGeneric<GooglePlayGameManager>.Instance.Complete(targetMission.GoogleAch);
                }

                // Message rows are one-shot. After paying, the entry is removed from the saved
                // message list, the list is saved, and the object goes back to the pool.
                if (nodeType == AlertType.Message)
                {
                    foreach (rewardInfo reward in targetMission.RewardList)
                    {
                        if (reward.reward_Type == MissionRewardType.Type_Heart)
                        {
                            SingletonGeneric<PlayerDataManager>.Instance.
                                PlayerAddMoney(reward.reward_Amount);
                        }
                        else if (reward.reward_Type == MissionRewardType.Type_Gem)
                        {
                            // int.Parse throws if a gem amount is not an integer string.
                            SingletonGeneric<PlayerDataManager>.Instance.
                                PlayerAddGem(int.Parse(reward.reward_Amount));
                        }
                    }

                    SingletonGeneric<PlayerDataManager>.Instance.RemoveMessage(targetMission.ID);
                    SingletonGeneric<PlayerDataManager>.Instance.SaveMessage();
                    LeanPool.Despawn(this.gameObject);
                    RemoveEvent();
                }
                else
                {
                    foreach (rewardInfo reward in targetMission.RewardList)
                    {
                        if (reward.reward_Type == MissionRewardType.Type_Heart)
                        {
                            // On this branch every '.' is removed from heart amounts before
                            // adding, so "1.500" becomes "1500". The Message branch passes the
                            // amount as stored.
                            SingletonGeneric<PlayerDataManager>.Instance.
                                PlayerAddMoney(reward.reward_Amount.Replace(".", ""));
                        }
                        else if (reward.reward_Type == MissionRewardType.Type_Gem)
                        {
                            SingletonGeneric<PlayerDataManager>.Instance.
                                PlayerAddGem(int.Parse(reward.reward_Amount));
                        }
                        else if (reward.reward_Type == MissionRewardType.Type_Buff)
                        {
                            // Buff rewards are granted only on this branch. AchiveBuff keys them
                            // by the mission ID.
                            AchiveBuff(reward, targetMission.ID);
                        }
                    }

                    // ClearUI then either finishes the entry or, for achievements, loads the next
                    // step.
                    ClearUI();
                }
            }
            else if (currentMissionState == MissionState.Clear)
            {
                // Progress stops being tracked once the target is met. ClearUI subscribes again
                // through SetEvent if a further achievement step follows.
                RemoveEvent();
                if (button != null)
                {
                    button.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
                    buttonText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
                    button.interactable = true;
                }

                if (ButtonText != null)
                {
                    ButtonText.text = LocalizationManager.Localize("Mission_RewardText");
                }

                // Setting isEnableReward lets GetReward proceed even if isClick is still set from
                // an earlier claim.
                isClick = false;
                isEnableReward = true;

                if (!isClearLoad)
                {
                    // Achievement rows raise the Mission alert only while the row is not active in
                    // the hierarchy. Other rows always raise the alert for their own type.
                    if (nodeType == AlertType.Achive)
                    {
                        if(!this.gameObject.activeInHierarchy)
                            SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(AlertType.Mission, true);
                    }
                    else
                    {
                        SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(nodeType, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grants a buff reward. reward_Amount is parsed as an int BuffState and stored under the
    /// achievement Uid concatenated with index, so each step gets its own key; for example, Uid
    /// "A1" with ID "3" gives "A13". The cast requires targetMission to be an AchiveInfo. During a
    /// running game, heartGenChangeEvent is then raised.
    /// </summary>
    public void AchiveBuff(rewardInfo reward , string index)
    {
        PlayerBuff playerBuff = new PlayerBuff();
        AchiveInfo achiveInfo = ((AchiveInfo)targetMission);
        playerBuff.BuffState = int.Parse(reward.reward_Amount);
        SingletonGeneric<PlayerDataManager>.Instance.PlayerBuffUpdate(1, achiveInfo.Uid + index, playerBuff);

        if(SingletonGeneric<GameManager>.Instance.IsGameStart)
        {
            SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.Dispatch();
        }
    }

    public Text ButtonText
    {
        get { return buttonText; }
        set { buttonText = value; }
    }

    void Awake()
    {
        if(button != null)
        {
            // The button starts disabled. Only the Clear state, or InitUI for Message rows,
            // enables it.
            button.interactable = false;
        }

        // After a language switch, ChangeLan relabels the button and the title.
        LocalizationManager.changeEvent.AddListener(ChangeLan, false);
    }
    // Use this for initialization
    void Start()
    {
        button.onClick.AddListener(ClickButton);
    }

    void OnEnable()
    {
        if (SingletonGeneric<GameManager>.Instance != null && SingletonGeneric<GameManager>.Instance.IsGameStart)
        {
            // The claim-all button is hooked up only once the game has started. A row enabled
            // before that does not respond to it until it is enabled again.
            SingletonGeneric<GameManager>.Instance.missionAchManager.allOKButton.onClick.AddListener(GetReward);
            RefreshTitleName();
        }
    }

    void OnDisable()
    {
        if (SingletonGeneric<GameManager>.Instance != null)
        {
            // Pairs with OnEnable so that a disabled row cannot be claimed through claim-all.
            SingletonGeneric<GameManager>.Instance.missionAchManager.allOKButton.onClick.RemoveListener(GetReward);
        }
    }


    void OnDestroy()
    {
        // Mission rows are marked finished when destroyed, through ClearEvent.
        if (nodeType == AlertType.Mission)
        {
            ClearEvent();
        }

        RemoveEvent();
        button.onClick.RemoveListener(ClickButton);

        if(SingletonGeneric<GameManager>.Instance != null)
        {
            SingletonGeneric<GameManager>.Instance.missionAchManager.allOKButton.onClick.RemoveListener(GetReward);

        }
        LocalizationManager.changeEvent.RemoveListener(ChangeLan);
    }

    /// <summary>
    /// Subscribes the single progress handler that matches targetMission.Type_Mission; types with
    /// no branch get no handler. RemoveEvent undoes it by checking the same types.
    /// </summary>
    public void SetEvent()
    {
        if (targetMission.Type_Mission == MissionInfo.GetCake_Ea)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerGetItemStr.AddListener(
                GetItemCallEvent, false);
        }
        else if (targetMission.Type_Mission == MissionInfo.MainCakeLevel)
        {
            SingletonGeneric<GameManager>.Instance.
                mainCakeLevelUp.AddListener(MainCakeLevel, false);
        }
        else if (targetMission.Type_Mission == MissionInfo.AllFactoryLevelMission)
        {
            // Only the first row of this type subscribes. While any listener exists, later rows of
            // this type stay unsubscribed.
            if (SingletonGeneric<PlayerDataManager>.Instance.
                factoryLevelUpAllEvent.listenerCount == 0)
            {
                SingletonGeneric<PlayerDataManager>.Instance.factoryLevelUpAllEvent.
                 AddListener(FactoryLevelUpEvent, false);
            }
        }
        else if (targetMission.Type_Mission == MissionInfo.UseSKill)
        {
            SingletonGeneric<PlayerDataManager>.Instance.SkillUseEvent.
                AddListener(SkillUseEvent, false);
        }
        else if (targetMission.Type_Mission == MissionInfo.OpenMiniCake)
        {
            SingletonGeneric<PlayerDataManager>.Instance.MiniCakeOpenEvent.
                AddListener(MiniCakeOpen, false);
        }
        else if (targetMission.Type_Mission == MissionInfo.NewSkinOpen)
        {
            SingletonGeneric<PlayerDataManager>.Instance.NewSkinBuyEvent.
               AddListener(NewSkinOpenEvent, false);
        }
        else if (targetMission.Type_Mission == MissionInfo.BuyPet)
        {
            SingletonGeneric<PlayerDataManager>.Instance.BuyPetEvent.
              AddListener(BuyPetEvent, false);
        }
        else if (targetMission.Type_Mission == MissionInfo.FactoryLevelMission)
        {
            SingletonGeneric<PlayerDataManager>.Instance
               .factoryLevelUpEvent.AddListener(FactoryLevelEvent, false);

            // Raised right after subscribing, so anything that answers FacotryLevelAchInit already
            // finds this row listening.
            SingletonGeneric<PlayerDataManager>.Instance
               .FacotryLevelAchInit.Dispatch();
        }
        else if (targetMission.Type_Mission == MissionInfo.PictureMission ||
            targetMission.Type_Mission == MissionInfo.PictureMain)
        {
            // Both picture types share ScreenShotEvent, which tells them apart by whether a
            // mission cake is active.
            SingletonGeneric<PlayerDataManager>.Instance.
               SetScreenShotEvent.AddListener(ScreenShotEvent, false);
        }
        else if(targetMission.Type_Mission == MissionInfo.AdsCount)
        {
            SingletonGeneric<PlayerDataManager>.Instance.ShowAdEvent.AddListener(ShowAdEvent, false);
        }
    }

    /// <summary>
    /// RemoveEvent does nothing during shutdown, when either singleton is already gone.
    /// </summary>
    void RemoveEvent()
    {
        if (SingletonGeneric<PlayerDataManager>.Instance == null 
            || SingletonGeneric<GameManager>.Instance == null)
            return;

        if (targetMission.Type_Mission == MissionInfo.GetCake_Ea)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerGetItemStr.RemoveListener(
                   GetItemCallEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.MainCakeLevel)
        {
            SingletonGeneric<GameManager>.Instance.
           mainCakeLevelUp.RemoveListener(MainCakeLevel);
        }
        else if (targetMission.Type_Mission == MissionInfo.AllFactoryLevelMission)
        {
            SingletonGeneric<PlayerDataManager>.Instance.factoryLevelUpAllEvent.RemoveListener(FactoryLevelUpEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.FactoryLevelMission)
        {
            SingletonGeneric<PlayerDataManager>.Instance
               .factoryLevelUpEvent.RemoveListener(FactoryLevelEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.UseSKill)
        {
            SingletonGeneric<PlayerDataManager>.Instance.SkillUseEvent.
              RemoveListener(SkillUseEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.OpenMiniCake)
        {
            SingletonGeneric<PlayerDataManager>.Instance.MiniCakeOpenEvent.
              RemoveListener(MiniCakeOpen);
        }
        else if (targetMission.Type_Mission == MissionInfo.NewSkinOpen)
        {
            SingletonGeneric<PlayerDataManager>.Instance.NewSkinBuyEvent.
             RemoveListener(NewSkinOpenEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.BuyPet)
        {
            SingletonGeneric<PlayerDataManager>.Instance.BuyPetEvent.
              RemoveListener(BuyPetEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.PictureMission ||
            targetMission.Type_Mission == MissionInfo.PictureMain)
        {
            SingletonGeneric<PlayerDataManager>.Instance.
              SetScreenShotEvent.RemoveListener(ScreenShotEvent);
        }
        else if (targetMission.Type_Mission == MissionInfo.AdsCount)
        {
            SingletonGeneric<PlayerDataManager>.Instance.ShowAdEvent.RemoveListener(ShowAdEvent);
        }
    }


    /// <summary>
    /// Relabels the row after a language switch. Message rows always show the claim text and
    /// finished entries show the completion text. Other rows show the claim text only in Clear or
    /// RewardGet, so a row still in progress keeps its numeric progress label.
    /// </summary>
    void ChangeLan()
    {
        if (ButtonText != null)
        {
            if (nodeType == AlertType.Message)
            {
                ButtonText.text = LocalizationManager.Localize("Mission_RewardText");
            }
            else
            {
                if (targetMission.IsClear == 1)
                {
                    ButtonText.text = LocalizationManager.Localize("System_Complete");
                }
                else
                {
                    if (CurrentMissionState == MissionState.RewardGet ||
                        CurrentMissionState == MissionState.Clear)
                    {
                        ButtonText.text = LocalizationManager.Localize("Mission_RewardText");
                    }
                }
            }
        }

        RefreshTitleName();

    }

    /// <summary>
    /// Reused buffer for the progress label across refreshes.
    /// </summary>
    FastString buttonTextFstr = new FastString(32); 

    void RefreshText()
    {
        if (ButtonText != null)
        {
            buttonTextFstr.Clear();

            // Produces, for example, "3 / 10" for a count of 3 against a target of 10.
            buttonTextFstr.Append(targetMission.CurrentCount).Append(" / ").Append(targetMission.Type_Amount);

            ButtonText.text = buttonTextFstr.ToString();
        }
    }

    /// <summary>
    /// Counts collected items. Only pickups whose uid equals Type_UID add their amount, but every
    /// call refreshes the label and checks for completion.
    /// </summary>
    public void GetItemCallEvent(int uid, string amount, int type)
    {
        if (ClearCheck())
            return;

        if (uid == targetMission.Type_UID)
        {
            // Counts are stored as strings and combined through StringMath.AddNumString.
            targetMission.CurrentCount =
                StringMath.AddNumString(targetMission.CurrentCount, amount);
        }

        RefreshText();
        CheckGetItemComplete();
    }

    /// <summary>
    /// Adds one per call whatever the level, unlike MainCakeLevel, which stores the reported level.
    /// </summary>
    public void MainCakeLevelUp(int level)
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
               StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());
        RefreshText();
        CheckGetItemComplete();
    }

    /// <summary>
    /// Overwrites the count with the reported level, so progress equals the current cake level
    /// rather than a tally.
    /// </summary>
    public void MainCakeLevel(int level)
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
                level.ToString();

        RefreshText();
        CheckGetItemComplete();
    }

    /// <summary>
    /// Each skill use adds one; the skill UID is ignored.
    /// </summary>
    public void SkillUseEvent(string skillUID)
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
               StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());

        RefreshText();
        CheckGetItemComplete();
    }

    public void MiniCakeOpen()
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
               StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());

        RefreshText();
        CheckGetItemComplete();
    }

    /// <summary>
    /// Each skin purchase adds one; the parameters are ignored.
    /// </summary>
    public void NewSkinOpenEvent(string cakeUID, int category, int uid)
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
                 StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());

        RefreshText();
        CheckGetItemComplete();
    }

    /// <summary>
    /// Each pet purchase adds one, including purchases raised by PackageItem.
    /// </summary>
    public void BuyPetEvent(int petUID)
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
               StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());

        RefreshText();
        CheckGetItemComplete();
    }


    public void FactoryLevelUpEvent()
    {
        // Killing the tagged coroutine before restarting it means that several level-ups in quick
        // succession collapse into one recount.
        Timing.KillCoroutines(this.gameObject, "LevelCheck");
        Timing.RunCoroutine(FactoryLevelUpdater(), Segment.LateUpdate, this.gameObject, "LevelCheck");
    }

    /// <summary>
    /// Sums HeartGenLevel over every factory, waiting one frame per factory. For example, levels 3,
    /// 5 and 2 give "10" after three frames. The sum replaces the count rather than adding to it.
    /// </summary>
    IEnumerator<float> FactoryLevelUpdater()
    {
        int level = 0;

        for (int i = 0; i < SingletonGeneric<GameManager>.Instance.factoryList.Count; i++)
        {
            level += SingletonGeneric<GameManager>.Instance.factoryList[i].HeartGenLevel;
            yield return Timing.WaitForOneFrame;
        }

        // Like the other handlers, a claimed or finished entry counts no more.
        if (ClearCheck())
            yield break;

        targetMission.CurrentCount = level.ToString();

        RefreshText();
        CheckGetItemComplete();

        yield return 0f;
    }

    /// <summary>
    /// Only level-ups of the factory named by Type_UID count, and the count becomes that factory's
    /// level.
    /// </summary>
    public void FactoryLevelEvent(int uid, int level)
    {
        if (ClearCheck())
            return;

        if (uid != targetMission.Type_UID)
            return;

        targetMission.CurrentCount =
                  level.ToString();

        RefreshText();
        CheckGetItemComplete();
    }

    public void ScreenShotEvent()
    {
        if (ClearCheck())
            return;

        // PictureMission counts only screenshots taken with no mission cake active. PictureMain
        // counts only those taken while one is active.
        if (targetMission.Type_Mission == MissionInfo.PictureMission &&
            SingletonGeneric<GameManager>.Instance.CurrentMissionCake != null)
            return;

        if(targetMission.Type_Mission == MissionInfo.PictureMain &&
            SingletonGeneric<GameManager>.Instance.CurrentMissionCake== null)
            return;

        targetMission.CurrentCount =
                 StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());

        RefreshText();
        CheckGetItemComplete();

    }

    /// <summary>
    /// Each ad shown adds one.
    /// </summary>
    public void ShowAdEvent()
    {
        if (ClearCheck())
            return;

        targetMission.CurrentCount =
                 StringMath.AddNumString(targetMission.CurrentCount, 1.ToString());

        RefreshText();
        CheckGetItemComplete();
    }


    /// <summary>
    /// Rebuilds the row for the current targetMission: the title, one pooled RewardNode per reward,
    /// the progress label, and an immediate completion check. Both claim flags are reset, so
    /// GetReward stays blocked until Clear arms it.
    /// </summary>
    public void InitUI()
    {
        RefreshTitleName();

        TransformEx.Clear(rewardContens);

        foreach (rewardInfo reward in targetMission.RewardList)
        {
            RewardNode reNode =
                LeanPool.Spawn(SingletonGeneric<GameManager>.Instance.
                missionAchManager.rewardPrefab).GetComponent<RewardNode>();

            reNode.transform.SetParent(rewardContens);
            // The local transform is reset after parenting so each pooled node sits at the
            // container origin with unit scale, whatever state it was despawned in.
            reNode.transform.localPosition = Vector3.zero;
            reNode.transform.localRotation = Quaternion.identity;
            reNode.transform.localScale = Vector3.one;

            if (reward.reward_Type == MissionRewardType.Type_Heart)
            {
                reNode.iconImage.sprite = SingletonGeneric<GameManager>.Instance.heartImage;

                // Heart amounts are formatted with MoneyUnit. Gem amounts are shown as stored, and
                // buff amounts as a percentage such as "X 20%".
                reNode.amountText.text =
                    SingletonGeneric<GameManager>.Instance.MoneyUnit(reward.reward_Amount);
                    
                
            }
            else if (reward.reward_Type == MissionRewardType.Type_Gem)
            {
                reNode.iconImage.sprite = SingletonGeneric<GameManager>.Instance.gemImage;
                reNode.amountText.text = reward.reward_Amount;
            }
            else if(reward.reward_Type == MissionRewardType.Type_Buff)
            {
                reNode.iconImage.sprite = SingletonGeneric<GameManager>.Instance.heartUpgrade;
                reNode.amountText.text = string.Format("X {0}%",reward.reward_Amount);
            }
        }

        isClick = false;
        isEnableReward = false;

        RefreshText();
        CheckGetItemComplete();

        if(nodeType == AlertType.Message)
        {
            // Message rows get a clickable button at once, but GetReward still requires the Clear
            // state.
            button.interactable = true;
        }
    }

    void RefreshTitleName()
    {
        if (titleText != null)
        {
            if (nodeType == AlertType.Message)
            {
                titleText.text = targetMission.GetTitleNameDic();
            }
            else
            {
                // For non-message rows the title is a format string whose {0} is filled with
                // Type_Amount; for example, "Reach level {0}" with 5 gives "Reach level 5".
                titleText.text = string.Format(targetMission.GetTitleNameDic(), targetMission.Type_Amount);
            }
        }
    }


    /// <summary>
    /// Runs after a claim. For achievements it moves to the next step in AchiveDB; CurrentProcess
    /// is 1-based, so step 2 reads index 1. The chain finishes once CurrentProcess passes the chain
    /// length, so a three-step chain finishes at 4. For missions it marks the entry finished.
    /// </summary>
    public void ClearUI()
    {
        if (nodeType == AlertType.Achive)
        {
            AchiveInfo achi = ((AchiveInfo)targetMission);

            // A finished chain that is only restored on load keeps its saved step.
            if (!isClearLoad)
                achi.CurrentProcess++;

            if (achi.CurrentProcess > SingletonGeneric<GameDataBase>.Instance.Data.AchiveDB[achi.Uid].Count ||
                targetMission.IsClear == 1)
            {
                ClearEvent();
            }
            else
            {
                // Saved so that step types without their own seeding carry the previous step's
                // count forward.
                string currentStr = targetMission.CurrentCount;

                targetMission =
                    SingletonGeneric<GameDataBase>.Instance.Data.AchiveDB[achi.Uid][achi.CurrentProcess - 1];

                if (targetMission.Type_Mission == MissionInfo.FactoryLevelMission)
                {
                    // Each listed step type is seeded from the player's current state, so the new
                    // step starts with progress already earned.
                    targetMission.CurrentCount = 0.ToString();
                }
                else if (targetMission.Type_Mission == MissionInfo.InventoryAchMission)
                {
                    targetMission.CurrentCount =
                            SingletonGeneric<PlayerDataManager>.Instance.PlayerGetskinCount().ToString();
                }
                else if (targetMission.Type_Mission == MissionInfo.PetAchMission)
                {
                    targetMission.CurrentCount = 
                        SingletonGeneric<PlayerDataManager>.Instance.GetCharCount().ToString();
                }
                else if (targetMission.Type_Mission == MissionInfo.OpenMiniCake)
                {
                    int count = 0;

                    // Counts mission cakes in table order and stops at the first one whose
                    // UnlockLevel exceeds the main cake level. Entries after that one are not
                    // counted.
                    foreach (KeyValuePair<string, MissionCakeNode>
                        getData in SingletonGeneric<GameDataBase>.Instance.Data.MissionCakeDB)
                    {
                        if (SingletonGeneric<PlayerDataManager>.Instance.
                            GetMainCakeLevel() < getData.Value.UnlockLevel)
                        {
                            break;
                        }

                        count++;
                    }

                    targetMission.CurrentCount = count.ToString();
                }
                else if (targetMission.Type_Mission == MissionInfo.MainCakeLevel)
                {
                    targetMission.CurrentCount = 
                                SingletonGeneric<PlayerDataManager>.Instance.
                                GetMainCakeLevel().ToString();
                }
                else
                {
                    targetMission.CurrentCount = currentStr;
                }

                // Records the step and saves the count and step to player data. Then Empty
                // rebuilds the row, and SetEvent subscribes the handler for the new step's type.
                targetMission.SetProgress(achi.CurrentProcess);

                SingletonGeneric<PlayerDataManager>.Instance.
                   PlayerSetAchiveCount(achi.Uid, targetMission.CurrentCount, achi.CurrentProcess);

                // Setting Empty runs InitUI, which may go straight to Clear if the seeded count
                // already meets the new target.
                CurrentMissionState = MissionState.Empty;
                SetEvent();
            }
        }
        else if (nodeType == AlertType.Mission)
        {
            targetMission.IsClear = 1;
            ClearEvent();
        }
    }

    /// <summary>
    /// Moves to Clear when StringMath.isBiggerHigh(CurrentCount, Type_Amount) holds. A null
    /// targetMission is ignored.
    /// </summary>
    public void CheckGetItemComplete()
    {
        if (targetMission == null)
        {
            return;
        }

        if (StringMath.isBiggerHigh(targetMission.CurrentCount, targetMission.Type_Amount))
            CurrentMissionState = MissionState.Clear;
    }


    /// <summary>
    /// True once the entry has been claimed or finished. Every progress handler returns early on
    /// it.
    /// </summary>
    bool ClearCheck()
    {
        if (CurrentMissionState == MissionState.RewardGet || targetMission.IsClear == 1)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Finishes the entry: it marks it, records achievement completion, and shows a disabled button
    /// with the completion label.
    /// </summary>
    void ClearEvent()
    {
        if(targetMission != null)
        {
            targetMission.IsClear = 1;
        }

        // A finished row leaves Clear (without paying again), so claim-all skips it.
        currentMissionState = MissionState.RewardGet;

        if (nodeType == AlertType.Achive)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerClearAchive(((AchiveInfo)targetMission).Uid);
        }

        if (SingletonGeneric<PlayerDataManager>.Instance != null)
        {
            // Only the item-pickup listener is removed here. Other handlers are dropped by
            // RemoveEvent on Clear or on destroy.
            SingletonGeneric<PlayerDataManager>.Instance.PlayerGetItemStr.RemoveListener(
                GetItemCallEvent);

            buttonText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;

            button.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;

            button.interactable = false;

            ButtonText.text = LocalizationManager.Localize("System_Complete");
        }
    }

    /// <summary>
    /// The completion sound plays on every click, even when GetReward then refuses.
    /// </summary>
    public void ClickButton()
    {
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE,true);
        GetReward();
    }

    /// <summary>
    /// isClick records a claim. isEnableReward is set by Clear and cleared by InitUI.
    /// </summary>
    bool isClick = false;
    bool isEnableReward = false;
    /// <summary>
    /// Shared by the row's own button and the claim-all button. Because &amp;&amp; binds tighter
    /// than ||, the test reads (isClick &amp;&amp; !isEnableReward) || state != Clear. After a
    /// claim the state is RewardGet, so a second press returns without paying again.
    /// </summary>
    public void GetReward()
    {
        if (isClick && !isEnableReward || CurrentMissionState != MissionState.Clear)
        {
            return;
        }

        isClick = true;
        CurrentMissionState = MissionState.RewardGet;
    }
}
