/*
 * Drives one row of the resource-building list: it shows name, icon, level, level-up price, output
 * per cycle and a per-frame production gauge, and it buys levels on a click or while the button is
 * held. Awake hooks game-wide events and starts InitHandle, which fills the fixed texts and waits
 * for game start before the first RefreshUI. RefreshUI settles the level, updates the texts and
 * the step slider, writes the level back into resourceBuildData and reruns the unlock check, which
 * shows or hides the building object. A realtime coroutine tagged "UI" animates the gauge while
 * the row is enabled, and all coroutines are bound to this game object so OnDisable and OnDestroy
 * can kill them.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;


public class ResourceUIItem : MonoBehaviour
{
  public Text nameText; // 이름
  public Text nameLevelText; // 레벨 상태
  public Text genAmountTimeText; // 하트 생산 금액 및 초당 속도
  public Text levelUpPriceText; // 레벨업 금액
  public Text nextEffectText; // 다음 상승 예상치 텍스트
  public Text unlockLevelText; // 잠금해제 텍스트
  public Text multiLevelUpText; // 멀티 레벨 텍스트
  public Text produceMulText; // 생산 배율
  [Space]
  public GameObject unlockObj;
  [Space]
  public Image amountImageIcon;
  public Image icon; // 아이콘
  public Image genSlider; // 게이지바

  public Slider levelUpSlider; //레벨업까지 비율

  [Space]
  public Button levelUpButton;

  public ResourceBuild resourceBuildData;


  private bool isLoop;
  private bool isUIRefresh;

  /// <summary>
  /// Counts the whole evolution steps reached, by integer division of the level by the step size
  /// from GameDataBase: with a step of 10, level 25 gives 2 and level 7 gives 0. A step of zero
  /// makes the division throw.
  /// </summary>
  private int GetEvoLevel(int level)
  {
    int result = 0;

    result = level / SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryEvoLevel(resourceBuildData.Uid, resourceBuildData.Id);
    // A negative quotient, possible only when level and step differ in sign, is clamped to 0.
    if (result < 1)
      return 0;

    return result;
  }

  private void Awake()
  {
    // Resolves to the parameterless LevelUpEvent, so a click buys one level after the ownership
    // and money checks.
    levelUpButton.onClick.AddListener(LevelUpEvent);
    
    // SetActive dispatches this same event after showing the building, which brings every
    // subscribed row, this one included, back into RefreshUI.
    SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.AddListener(RefreshUI);
    SingletonGeneric<PlayerDataManager>.Instance.MainCakeChangeEvent.AddListener(MainCakeChangeEvent);
    SingletonGeneric<PlayerDataManager>.Instance.FacotryLevelAchInit.AddListener(AchiveRefresh);

    Assets.SimpleLocalization.LocalizationManager.changeEvent.AddListener(ChangeLan);

    // Runs on the realtime segment and is bound to this game object, so the untagged kill in
    // OnDestroy also stops it.
    Timing.RunCoroutine(InitHandle(), Segment.RealtimeUpdate, this.gameObject);
  }

  private void Start()
  {
    // Keeps the gauge empty until LoopEvent's first frame writes to it.
    genSlider.fillAmount = 0;
  }

  /// <summary>
  /// Called while the button is held. Each call sets isLoop and starts another tagged coroutine, tied
  /// to this row, so it should be paired with LevelUpLoopExit.
  /// </summary>
  public void LevelUpLoopEvent()
  {
    isLoop = true;
    Timing.RunCoroutine(LevelUpLoop(), this.gameObject, "LevelUp");
  }

  private IEnumerator<float> LevelUpLoop()
  {
    // The first repeat comes one frame after the press, then one every 0.05 s (about 20 attempts a
    // second). Each attempt goes through the full checks in LevelUpEvent, so a failed money check
    // replays the close sound and popup on every tick.
    yield return Timing.WaitForOneFrame;

    while(true)
    {
      // Checked on each pass, so clearing the flag also ends any extra loops started by repeated
      // LevelUpLoopEvent calls.
      if (!isLoop)
        break;

      LevelUpEvent();
      yield return Timing.WaitForSeconds(0.05f);
    }

    yield return 0;
  }

  public void LevelUpLoopExit()
  {
    // Kills only the coroutines tagged "LevelUp" on this object; InitHandle and the "UI" gauge
    // loop keep running.
    Timing.KillCoroutines(this.gameObject, "LevelUp");
    isLoop = false;
  }

  /// <summary>
  /// 클릭 시 1레벨업
  /// </summary>
  private void LevelUpEvent()
  {
    // 대표카드에 해당 하는경우
    if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartFactoryLevel(SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][0].CakeUID, resourceBuildData.Uid, resourceBuildData.Id) <= 0)
    {
      // When the row has no level yet and belongs to a cake other than the main one, a popup is
      // shown and nothing is bought.
      if (SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][0].CakeUID != SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID)
      {
        // The popup text is the localized "Candle_Title" entry, formatted with the name of the
        // cake that owns this row.
        SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Candle_Title", SingletonGeneric<GameDataBase>.Instance.GetMainCakeName(SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][0].CakeUID)));
        return;
      }
    }

    // The purchase goes ahead only when StringMath.isBiggerHigh accepts the player's money string
    // against the single-level price string.
    if (StringMath.isBiggerHigh(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney(), resourceBuildData.GetDecreaseMoney))
    {
      // A slider value of 0.94 or more marks the last level before the next step. With a step of
      // 20, level 39 gives 19 / 20 = 0.95. With a step of 10 the value tops out at 0.9, so such
      // rows only play the normal sound.
      if (levelUpSlider.value >= 0.94f)
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.HeartLevelUp, true, 1.0f);
      else
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true, 1.0f);

      // Goes through the ObscuredInt overload, which applies the level change and refreshes the
      // row.
      LevelUpEvent(1);
    }
    else
    {
      SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true, 1.0f);
      // When the money check fails, the level is unchanged; only the close sound and the localized
      // "Pop_02" popup are produced.
      SingletonGeneric<UIManager>.Instance.ShowPopup(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_02"));
    }
  }

  IEnumerator<float> InitHandle()
  {
    yield return Timing.WaitForOneFrame;

    // The multiplier and icon come from the data entry at ResourceFactoryDicDB[Uid][Id], while the
    // cake ownership checks read index 0 of the same Uid.
    produceMulText.text = string.Format("{0}x Bonus", SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][resourceBuildData.Id].ProMul);
    icon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.factoryiconPath + SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][resourceBuildData.Id].IconImage);
    amountImageIcon.sprite = SingletonGeneric<GameManager>.Instance.heartImage;

    nameText.text = SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryName(resourceBuildData.Uid);

    if (icon != null)
      icon.gameObject.SetActive(true);

    GenAmountRefresh();

    // Polls every 0.1 s until GameManager reports the game started, so the first RefreshUI reads
    // player levels only after that point.
    while (true)
    {
      if (SingletonGeneric<GameManager>.Instance.IsGameStart)
        break;

      yield return Timing.WaitForSeconds(0.1f);
    }

    RefreshUI();
    NextEffectRefresh();
  }

  private void ChangeLan()
  {
    // Only the name is re-localized; the other texts are numbers or fixed English strings.
    nameText.text = SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryName(resourceBuildData.Uid);
  }

  private void OnEnable()
  {
    // Registered on every enable and removed in OnDisable, so button styling follows money changes
    // only while the row is active.
    SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.AddListener(MoneyCheckMul);

    // Skipped when the gauge loop is already running; LoopEvent sets and clears isUIRefresh
    // itself.
    if (!isUIRefresh)
      Timing.RunCoroutine(LoopEvent(), Segment.RealtimeUpdate, this.gameObject, "UI");
  }

  private void OnDisable()
  {
    // When the GameManager singleton is gone, both the listener removal and the "UI" kill are
    // skipped.
    if (SingletonGeneric<GameManager>.Instance != null)
    {
      SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.RemoveListener(MoneyCheckMul);
      Timing.KillCoroutines(this.gameObject, "UI");
      // Cleared so the next OnEnable or RefreshUI starts a fresh gauge loop.
      isUIRefresh = false;
    }
  }

  private void OnDestroy()
  {
    levelUpButton.onClick.RemoveListener(LevelUpEvent);

    if (SingletonGeneric<GameManager>.Instance != null)
      SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.RemoveListener(RefreshUI);

    if(SingletonGeneric<PlayerDataManager>.Instance != null)
    {
      SingletonGeneric<PlayerDataManager>.Instance.MainCakeChangeEvent.RemoveListener(MainCakeChangeEvent);
      SingletonGeneric<PlayerDataManager>.Instance.FacotryLevelAchInit.RemoveListener(AchiveRefresh);
    }

    Assets.SimpleLocalization.LocalizationManager.changeEvent.RemoveListener(ChangeLan);

    // Untagged kill: stops InitHandle, the "UI" loop and any "LevelUp" loops tied to this object.
    Timing.KillCoroutines(this.gameObject);
  }


  private void MainCakeChangeEvent(string changeCakeName)
  {
    // The cake name is not used; a main cake change only reruns the unlock and visibility check.
    SetActiveCondition();
  }

  private void MultiLevelUpClick()
  {
    if (StringMath.isBiggerHigh(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney(), resourceBuildData.GetDecreaseMoneyMulti))
    {
      SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true, 1);
      LevelUpEvent(10);
    }
    else
    {
      SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true, 1);
    }
  }

  public void LevelUpClick()
  {
    LevelUpEvent();
  }

  /// <summary>
  /// Order matters: the building applies the levels, RefreshUI reads the new level and price, the
  /// per-building level is reported, the all-buildings event fires, and SetResourceAmoumt runs
  /// last.
  /// </summary>
  private void LevelUpEvent(ObscuredInt addLevel)
  {
    resourceBuildData.HeartResourceLevelUpEvent(addLevel);
    RefreshUI();
    AchiveRefresh();
    SingletonGeneric<PlayerDataManager>.Instance.factoryLevelUpAllEvent.Dispatch();
    resourceBuildData.SetResourceAmoumt();
  }

  public void NextEffectRefresh()
  {
    // An unowned building shows "Buy Price" instead of the next gain.
    if (resourceBuildData.HeartGenLevel <= 0)
    {
      nextEffectText.text = "Buy Price";
    }
    else
    {
      nextEffectText.text = "+ " + resourceBuildData.nextEffect;
    }
  }

  private void AchiveRefresh()
  {
    // Sends the building's Uid and current level to factoryLevelUpEvent listeners; it also runs
    // when FacotryLevelAchInit fires.
    SingletonGeneric<PlayerDataManager>.Instance.factoryLevelUpEvent.Dispatch(resourceBuildData.Uid, resourceBuildData.HeartGenLevel);
  }

  /// <summary>
  /// Picks the button sprite and text colors from three states: unaffordable (empty sprite, normal
  /// color), affordable on the last level of a step (upgrade sprite, normal color), and affordable
  /// otherwise (type-2 sprite, hover color). Runs on every gold change and inside RefreshUI.
  /// </summary>
  private void MoneyCheckMul()
  {
    if (StringMath.isBiggerHigh(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney(), resourceBuildData.GetDecreaseMoney))
    {
      if (levelUpSlider.value >= 0.94f)
      {
        levelUpButton.image.sprite = SingletonGeneric<UIManager>.Instance.upgradeButtonImage;
        levelUpPriceText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
        nextEffectText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
      }
      else
      {
        levelUpButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
        levelUpPriceText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
        nextEffectText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
      }
    }
    else
    {
      levelUpButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
      levelUpPriceText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
      nextEffectText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
    }
  }

  /// <summary>
  /// Shows or hides the building object held in resourceBuildData, not this row. The object is
  /// shown only when the row's cake is the main cake and the building's level is above 0;
  /// otherwise, or when state is false, it is hidden.
  /// </summary>
  public void SetActive(bool state)
  {
    if(state == true)
    {
      // 대표 컵케이크가 현재 능력치 보다 무조건 높음 or OR 현재가 대표 컵케이크 일 경우
      if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID == SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][0].CakeUID &&
        resourceBuildData.HeartGenLevel > 0)
      {        
        // Only the hidden-to-shown transition does work here, so repeat calls while the object is
        // visible skip the dispatch below.
        if (!resourceBuildData.gameObject.activeInHierarchy)
        {
          int mainFactoryLevel = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartFactoryLevel(SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][0].CakeUID, resourceBuildData.Uid, resourceBuildData.Id);
          // Pans the camera and plays the level-up sound only when the base menu is open and the
          // stored level is at most 1. Level 1 gives 0 and pans; level 5 gives 4 and does not.
          if (SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu && (mainFactoryLevel - 1) <= 0)
          {
            SingletonGeneric<CameraHandler>.Instance.CameraViewCallback(resourceBuildData.gameObject.transform.position, 0.3f);
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.CakeLevelUP, true, 1.0f);
          }

          resourceBuildData.gameObject.SetActive(true);
          // Announces the change, which reruns RefreshUI on every subscribed row.
          SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.Dispatch();
        }

      }
      else
      {
        resourceBuildData.gameObject.SetActive(false);
      }
    }
    else
    {
      resourceBuildData.gameObject.SetActive(false);
    }
  }

  public void RefreshUI()
  {
    if (resourceBuildData == null)
      return;

    // The displayed level is the larger of the building's own level and the player's stored level:
    // a building at 12 with a stored 15 gives 15.
    int mainFactoryLevel = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartFactoryLevel(SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][0].CakeUID, resourceBuildData.Uid, resourceBuildData.Id);
    int level;

    if (resourceBuildData.HeartGenLevel > mainFactoryLevel)
      level = resourceBuildData.HeartGenLevel;
    else
      level = mainFactoryLevel;

    float evoUpLevel;
    float nextEvoLevel;

    evoUpLevel = SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryEvoLevel(resourceBuildData.Uid, resourceBuildData.Id);
    // Example: with a step size of 10 and level 25, nextEvoLevel is 30, levelInStep is 25 - 20 = 5,
    // and the slider reads 0.5.
    nextEvoLevel = evoUpLevel * (GetEvoLevel(level) + 1);

    nameLevelText.text = "LV." + level;

    levelUpPriceText.text = SingletonGeneric<GameManager>.Instance.MoneyUnit(resourceBuildData.GetDecreaseMoney);

    // For a level below the first step, such as 7 with a step of 10, GetEvoLevel is 0,
    // nextEvoLevel is 10, and the slider reads 0.7.
    float levelInStep = (level) - (nextEvoLevel - evoUpLevel);
    levelUpSlider.value = levelInStep / evoUpLevel;
    
    MoneyCheckMul();
    // Writes the chosen level back, so the building catches up when the stored level is higher.
    resourceBuildData.SetHeartGenLevel(level);
    SetActiveCondition();

    // Restarts the gauge loop after a purchase may have raised the level, since the loop exits
    // early when the level is 0.
    if (!isUIRefresh)
      Timing.RunCoroutine(LoopEvent(), Segment.RealtimeUpdate, this.gameObject, "UI");
  }

  /// <summary>
  /// One buffer per row, cleared and refilled on each GenAmountRefresh.
  /// </summary>
  FastString genAmountTimeTextStr = new FastString(32);

  public void GenAmountRefresh()
  {
    genAmountTimeTextStr.Clear();
    // Builds the MoneyUnit-formatted amount, then " / ", then the seconds with "S": a gen time of
    // 1.5 renders as "1.50S". N2 uses the current culture's separators.
    genAmountTimeTextStr.Append(SingletonGeneric<GameManager>.Instance.MoneyUnit(resourceBuildData.SetAmountText.ToString())).Append(" / ").Append(resourceBuildData.BuildGenTime.ToString("N2")).Append("S");
    genAmountTimeText.text = genAmountTimeTextStr.ToString();
  }

  /// <summary>
  /// 잠금해제 처리
  /// </summary>
  private void SetActiveCondition()
  {
    // Example: with UnlockLevel 5 and a main cake level of 4, the lock overlay shows "Unlock Level
    // 5" and the building is hidden. At level 5 the overlay hides and SetActive(true) applies its
    // own checks.
    var data = SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[resourceBuildData.Uid][resourceBuildData.Id];

    if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() >= data.UnlockLevel)
    {
      unlockObj.SetActive(false);
      SetActive(true);
    }
    else
    {
      unlockObj.SetActive(true);
      unlockLevelText.text = "Unlock Level " + data.UnlockLevel;
      SetActive(false);
    }
  }

  private IEnumerator<float> LoopEvent()
  {
    // Set before the first wait, so OnEnable and RefreshUI calls in the meantime do not start a
    // second loop.
    isUIRefresh = true;

    yield return Timing.WaitForOneFrame;

    if (resourceBuildData != null)
    {
      // An unowned building ends the loop right away with the flag cleared; RefreshUI restarts it
      // once the level is positive.
      if (resourceBuildData.HeartGenLevel <= 0)
      {
        genSlider.fillAmount = 0;
        isUIRefresh = false;
        yield break;
      }
    }

    // Runs every realtime frame until killed by the "UI" tag in OnDisable or by OnDestroy.
    while (true)
    {
      if (resourceBuildData != null)
      {
        if (resourceBuildData.HeartGenLevel <= 0)
        {
          genSlider.fillAmount = 0;
        }
        // 속도 0.01값따라 증감하는데, 1초 생산 속도가 너무 빠를경우 방지
        else if (resourceBuildData.BuildGenTime <= 0.01f)
        {
          genSlider.fillAmount = 1f;
        }
        else
        {          
          // The fraction of the current cycle elapsed: a RecordTime of 0.75 over a BuildGenTime of
          // 1.5 fills half the bar. Image.fillAmount clamps the value to 0..1.
          genSlider.fillAmount = (resourceBuildData.RecordTime / resourceBuildData.BuildGenTime);
        }
      }

      yield return Timing.WaitForOneFrame;
    }
  }
}
