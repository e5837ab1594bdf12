/*
 * Drives one active-skill card. It shows the skill's icon, name, description, and either a gem
 * price or an ad button, all read from the skill table in GameDataBase. The skill starts either by
 * paying gems (ClickButton) or by watching a rewarded ad (ClickAd, then rewardCallBack). Both
 * paths reach UseSkill, which writes the cooldown into PlayerDataManager, activates category 0
 * effects and starts startCoolTime. Cooldowns live in PlayerDataManager keyed by SkillUID, and the
 * coroutines poll them each frame instead of counting down themselves. LoadSkillEvent resumes a
 * saved cooldown after loading, and FocusDisable subtracts the time spent away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;
using UnityEngine.UI;

using MEC;
using Firebase;
using Firebase.Database;
using Firebase.Auth;
using Assets.SimpleLocalization;
using Hashtable = System.Collections.Hashtable;
using RandomGenerate = System.Random;
using Random = UnityEngine.Random;
using UnityEngine.Monetization;
using UnityEngine.Events;

public class ActiveSkillButton : MonoBehaviour {
    [SerializeField] private SkillOption skillType;
    [SerializeField] private string skillUID;
    /// <summary>
    /// Outer key into SkillDicDB; category 0 is the only one for which UseSkill calls ActiveSkill
    /// to apply an effect.
    /// </summary>
    [SerializeField] private int skillCategory = 0;

    public string SkillUID { get => skillUID; set => skillUID = value; }
    public int SkillCategory { get => skillCategory; set => skillCategory = value; }
    public SkillOption SkillType { get => skillType; set => skillType = value; }



	[Space]
	public Text skillNameText;
	public Text skillDesText;
	public Text skillPriceText;
	public Text useTimeText;
	public Text unlockLevel;
	[Space]
	public Image skillIcon;
	public Image priceIcon;
	public Image coolTimeImage;
	public Image useCoolTimeImage;
	[Space]
	public GameObject unlockUI;
	[Space]
	public Button useButton;
	public Button adButton;
	public Text adButtonText;


	private FastString skilldesStr = new FastString();
	private FastString nextEffectStr = new FastString();
	/// <summary>
	/// True while startSubCoolTime runs; it stops startCoolTime from writing useTimeText, so the
	/// two countdowns don't overwrite each other's text.
	/// </summary>
	private bool isActiveSubCoolTime = false;

	/// <summary>
	/// When true, OnEnable skips the gem listener and OnDisable skips all unsubscribing.
	/// </summary>
	private bool isMax = false;
    /// <summary>
    /// The price is stored as a string in the table, and callers pass it to int.Parse, so a
    /// non-numeric entry throws FormatException.
    /// </summary>
    string GetUnlockPrice
    {
        get { return SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].UnlockPrice; }
    }

    /// <summary>
    /// These subscriptions are made in Awake rather than OnEnable, so language changes and focus
    /// loss still reach a disabled card; OnDestroy removes both.
    /// </summary>
    private void Awake()
	{
		Assets.SimpleLocalization.LocalizationManager.changeEvent.AddListener(ChangeLan);
		SingletonGeneric<GameManager>.Instance.onFocusDisable.AddListener(FocusDisable);
	}

	void Start()
	{
        useButton.onClick.AddListener(ClickButton);
		adButton.onClick.AddListener(ClickAd);
        coolTimeImage.gameObject.SetActive(false);
        useTimeText.color = Color.white;
    }

    /// <summary>
    /// Each enable re-subscribes to heart-gen changes and, once the game has started, to gem
    /// changes, then refreshes at once. OnDisable removes both when isMax is false, so listeners
    /// don't pile up across toggles.
    /// </summary>
    void OnEnable()
	{
        InitActiveCheck();

        if(SingletonGeneric<GameManager>.Instance.IsGameStart && !isMax)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGem.AddListener(MoneyCheckMul);
            MoneyCheckMul();
        }


    }

	void OnDisable()
	{
		if (SingletonGeneric<PlayerDataManager>.Instance != null && !isMax)
		{
			Timing.KillCoroutines(this.gameObject, "InitSkill");
			SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.RemoveListener(CakeLevelCheck);
			SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGem.RemoveListener(MoneyCheckMul);
		}
	}


	void OnDestroy()
	{
		Timing.KillCoroutines(this.gameObject);
		Assets.SimpleLocalization.LocalizationManager.changeEvent.RemoveListener(ChangeLan);
		if (SingletonGeneric<GameManager>.Instance != null)
		{
			SingletonGeneric<GameManager>.Instance.onFocusDisable.RemoveListener(FocusDisable);
		}
	}

	/// <summary>
	/// Receives the moment focus was lost. While the cooldown is not yet over, it subtracts the
	/// whole seconds since the saved SaveTime, e.g. a gap of 90.7 seconds removes 90. The saved
	/// string must parse as a DateTime or Convert throws.
	/// </summary>
	void FocusDisable(DateTime time)
	{
        if (!CheckCoolTime())
        {
			TimeSpan awayTime = (time - Convert.ToDateTime(SingletonGeneric<PlayerDataManager>.Instance.Savefile.Load<String>(CommonSaveString.SaveTime)));
			int decreaseAmount = (int)awayTime.TotalSeconds;
			SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkillCoolTimeDecrease(SkillUID, decreaseAmount);
        }
    }

	/// <summary>
	/// Highlights the button and price when the player holds at least the unlock price, e.g. 500
	/// gems against "500" counts as affordable; otherwise it uses the empty button style.
	/// </summary>
	void MoneyCheckMul()
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetGemAmount() >= int.Parse(GetUnlockPrice))
		{
			useButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalButtonImageType2;
			skillPriceText.color = SingletonGeneric<UIManager>.Instance.textHoverColor;
		}
		else
		{
			useButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
			skillPriceText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
		}

	}

    /// <summary>
    /// Subscribes CakeLevelCheck only while active in the hierarchy, and runs it once immediately
    /// after game start so the description is current without waiting for the next event.
    /// </summary>
    void InitActiveCheck()
    {
		if (this.gameObject.activeInHierarchy)
		{
            if (SingletonGeneric<GameManager>.Instance != null)
            {
				SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.AddListener(CakeLevelCheck);
                
                if (SingletonGeneric<GameManager>.Instance.IsGameStart)
                {
                    CakeLevelCheck();
                }
            }
        }
    }


    void ChangeLan()
    {
        RefreshSkill();
    }

    /// <summary>
    /// True only when the player has a record for this skill and its remaining cooldown is zero or
    /// less; a missing record counts as not ready.
    /// </summary>
    public bool CheckCoolTime()
    {
        if(SingletonGeneric<PlayerDataManager>.Instance.PlayerSkillKeyCheck(SkillUID))
        {
            if(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillCoolTime(SkillUID) <= 0.0f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

	/// <summary>
	/// Ignores taps during UI animation or without a network. When the skill is ready, it
	/// subscribes to the ad result before showing the ad, and rewardCallBack removes that
	/// subscription after any result.
	/// </summary>
	public void ClickAd()
	{
        if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim == true)
            return;

        if (!SingletonGeneric<GlobalManager>.Instance.NetworkCheck())
        {
            SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_Network"));
            return;
        }

		SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkill(SkillUID, SkillCategory);
		if(CheckCoolTime())
		{
			SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(true);
			SingletonGeneric<UnityAdsManager>.Instance.adCallBack.AddListener(rewardCallBack);
			SingletonGeneric<UnityAdsManager>.Instance.RewardShowAD();
		}
        else
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
            SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_CoolTime"));
        }
	}

    //광고보기 -> 스킬사용.
    void rewardCallBack(ShowResult result)
    {
		// Hides the indicator that ClickAd turned on, whatever the result.
		SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);
		if (result == ShowResult.Finished)
		{
			SingletonGeneric<PlayerDataManager>.Instance.PlayerAddViewAdCount();
			SingletonGeneric<PlayerDataManager>.Instance.ShowAdEvent.Dispatch();
			// The ad path shares the cooldown and effect logic of the gem path but charges
			// nothing.
			UseSkill(false, false);
		}
		// 광고보기 실패.
		else if (result == ShowResult.Skipped)
		{
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Ad_RewardX"));
		}
		else if (result == ShowResult.Failed)
		{
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Ad_RewardX"));
		}

		// Removing the listener here keeps a later ad result from triggering this skill again.
		SingletonGeneric<UnityAdsManager>.Instance.adCallBack.RemoveListener(rewardCallBack);
	}

	/// <summary>
	/// Gem path: registers the skill, then requires a finished cooldown and enough gems. The price
	/// is deducted by adding its negative before UseSkill runs.
	/// </summary>
	public void ClickButton()
	{
		if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim == true)
			return;

		SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkill(SkillUID, SkillCategory);
		if(CheckCoolTime())
        {
			string unlockPrice = GetUnlockPrice;
			if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetGemAmount() >= int.Parse(unlockPrice))
			{
				SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
				int price = int.Parse(SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].UnlockPrice);
				SingletonGeneric<PlayerDataManager>.Instance.PlayerAddGem(-price);
                UseSkill();
			}
			else
			{
				SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_GemCheck"));
			}
        }
        else
        {
            SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
            SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_CoolTime"));
        }
	}


	/// <summary>
	/// Called after loading. If the player already has a record for this skill, UseSkill(true)
	/// resumes any remaining cooldown; in both cases the card is redrawn.
	/// </summary>
	public void LoadSkillEvent()
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.PlayerSkillKeyCheck(SkillUID))
		{
            UseSkill(true);
			RefreshSkill();
		}
		else
		{
			RefreshSkill();
		}
	}

	/// <summary>
	/// Both countdown coroutines run under this GameObject with tag "sc", so the call in OnDestroy
	/// ends them.
	/// </summary>
	public void StartSubCoolTime(float coolTime)
	{
		Timing.RunCoroutine(startSubCoolTime(coolTime), this.gameObject, "sc");
	}

    public void StartCoolTime(float coolTime)
    {
        Timing.RunCoroutine(startCoolTime(coolTime), this.gameObject, "sc");
    }
    /// <summary>
    /// Rebuilds the card from the table and player data. Ad == 1 marks an ad skill: the gem button
    /// is hidden, the price icon is made clear and the ad button is shown. Otherwise the gem price
    /// goes through MoneyUnit, and the button starts in the empty style until MoneyCheckMul
    /// recolours it at the end.
    /// </summary>
    public void RefreshSkill()
    {
		int skillLevel = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillLevel(SkillUID);
		skillIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.skilliconPath + SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].Skill_Icon);
        skillNameText.text = SingletonGeneric<GameDataBase>.Instance.GetActiveSkillName(SkillCategory, SkillUID);

        if (SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].Ad == 1) // 광고 스킬 인지 체크.
		{
			priceIcon.color = Color.clear;
			useButton.gameObject.SetActive(false);
			adButton.gameObject.SetActive(true);
			TimeSpan coolTime = TimeSpan.FromSeconds(SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].CoolTime);
			FastString fastCoolTime = new FastString();
			fastCoolTime.Clear();
			fastCoolTime.Append(((int)coolTime.TotalMinutes).ToString()).Append(" : ").Append(coolTime.Seconds.ToString("D2"));
		}
		else
		{
			useButton.gameObject.SetActive(true);
			adButton.gameObject.SetActive(false);
			useButton.image.sprite = SingletonGeneric<UIManager>.Instance.normalEmptyButtonImage;
			skillPriceText.color = SingletonGeneric<UIManager>.Instance.textNormalColor;
			priceIcon.sprite = SingletonGeneric<GameManager>.Instance.gemImage;
		    skillPriceText.text = SingletonGeneric<GameManager>.Instance.MoneyUnit(GetUnlockPrice);
        }

        SetDes();
        CakeLevelCheck();
		MoneyCheckMul();
	}

	/// <summary>
	/// When skillType is the enum default, {0} is filled inside the heart-gen callback with
	/// MulNumString of that value and the effect. Otherwise {0} is ActiveCoolTime in whole minutes
	/// and {1} is the effect, e.g. 300 seconds gives "5" and 90 gives "1".
	/// </summary>
	void SetDes()
	{
		int skillEffect = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetCurrentSkillEffect(SkillUID, SkillCategory, false);
		skilldesStr.Clear();

		if (skillType == default(SkillOption))
		{
			SingletonGeneric<GameManager>.Instance.CorutineGetAllHeartGenValue((value) =>
            {
				string changeValue = StringMath.MulNumString(value, skillEffect);

				skilldesStr.Clear();
				skilldesStr.Append(SingletonGeneric<GameDataBase>.Instance.GetActiveSkillDes(SkillCategory, SkillUID))
				.Replace("{0}", SingletonGeneric<GameManager>.Instance.MoneyUnit(changeValue));

                skillDesText.text = skilldesStr.ToString();
            });
		}
		else
        {
			TimeSpan coolTime = TimeSpan.FromSeconds(SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].ActiveCoolTime);

			skilldesStr.Clear();
			skilldesStr.Append(SingletonGeneric<GameDataBase>.Instance.GetActiveSkillDes(SkillCategory, SkillUID))
			.Replace("{0}", ((int)coolTime.TotalMinutes).ToString())
			.Replace("{1}", skillEffect.ToString());

			skillDesText.text = skilldesStr.ToString();
		}
	}

	/// <summary>
	/// Waits until player data has loaded, because SetDes reads the skill effect from it.
	/// </summary>
	void CakeLevelCheck()
	{
        if (SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd == false)
            return;

		SetDes();
	}

	/// <summary>
	/// Returns at once while UseSkillEvent is set. isLoad only resumes a saved cooldown above zero
	/// and re-applies category 0 effects with the load flag. Otherwise it blocks further taps
	/// through IsOpenUIAnim, sets a fresh cooldown from the table and skill level, and starts the
	/// countdown.
	/// </summary>
	void UseSkill(bool isLoad = false, bool isAD = false)
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.UseSkillEvent)
			return;


		int skillEffect = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetCurrentSkillEffect(SkillUID, SkillCategory, isLoad);

		if (isLoad)
		{
			float currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillCoolTime(SkillUID);
			if (currentCoolTime > 0.0f)
			{
				SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkillCoolTime(SkillUID, currentCoolTime);

				if (SkillCategory == 0)
				{
					SingletonGeneric<PlayerDataManager>.Instance.ActiveSkill(SkillUID, (int)skillType,
						skillEffect, true, this, (int)SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].ActiveCoolTime);
				}

				// The full table CoolTime is the countdown's reference length, so a resumed
				// cooldown shows a partly filled image, e.g. 30 of 120 seconds left fills 0.25.
				float coolTime = SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].CoolTime;
				StartCoolTime(coolTime);
			}
		}
		else
		{
			//스킬 UI 사용중 연타시 막기
			SingletonGeneric<GameManager>.Instance.IsOpenUIAnim = true;
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);
			SingletonGeneric<PlayerDataManager>.Instance.PlayerSetSkillCoolTime(SkillUID, SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].CoolTime, SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillLevel(SkillUID));

			float coolTime = SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].CoolTime;

            if(SkillCategory == 0)
            {
                SingletonGeneric<PlayerDataManager>.Instance.ActiveSkill(SkillUID, (int)skillType,
                    skillEffect, false, this, (int)SingletonGeneric<GameDataBase>.Instance.Data.SkillDicDB[SkillCategory][SkillUID].ActiveCoolTime);
            }

			StartCoolTime(coolTime);
		}
	}



	/// <summary>
	/// Reads the stored cooldown every frame. While the card is inactive it keeps looping without
	/// touching the UI. Time shows as whole minutes and two-digit seconds, e.g. 125 seconds becomes
	/// "2 : 05".
	/// </summary>
	IEnumerator<float> startCoolTime(float coolTime)
	{
		float startCoolTime = coolTime;
		float currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillCoolTime(SkillUID);

		TimeSpan time = TimeSpan.FromSeconds(currentCoolTime);
        FastString timeText = new FastString();


        while (true)
		{
            if(SingletonGeneric<PlayerDataManager>.Instance == null)
            {
                yield break;
            }

            if (this.gameObject.activeInHierarchy)
			{
				currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillCoolTime(SkillUID);
				coolTimeImage.gameObject.SetActive(true);
				coolTimeImage.fillAmount = currentCoolTime / startCoolTime;

				if(isActiveSubCoolTime == false)
                {
					time = TimeSpan.FromSeconds(currentCoolTime);
					timeText.Clear();
					timeText.Append(((int)time.TotalMinutes).ToString()).Append(" : ").Append(time.Seconds.ToString("D2"));
					useTimeText.text = timeText.ToString();

					useTimeText.gameObject.SetActive(true);
				}

				// Once the stored cooldown reaches zero, the overlay and text are hidden and the
				// loop ends.
				if (currentCoolTime <= 0)
				{
					coolTimeImage.gameObject.SetActive(false);
					useTimeText.gameObject.SetActive(false);
					break;
				}
			}


			yield return Timing.WaitForOneFrame;
		}

		yield return Timing.WaitForOneFrame;
	}

	/// <summary>
	/// The same polling countdown for the sub cooldown, drawn on useCoolTimeImage. It holds
	/// useTimeText while running and releases it by clearing isActiveSubCoolTime at zero.
	/// </summary>
	IEnumerator<float> startSubCoolTime(float coolTime)
	{
		float startCoolTime = coolTime;
		float currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillSubCoolTime(SkillUID);

		TimeSpan time = TimeSpan.FromSeconds(currentCoolTime);
        FastString timeText = new FastString();
		isActiveSubCoolTime = true;

        while (true)
		{
            if (SingletonGeneric<PlayerDataManager>.Instance == null)
            {
                yield break;
            }

            if (this.gameObject.activeInHierarchy)
			{
				currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetSkillSubCoolTime(SkillUID);
				time = TimeSpan.FromSeconds(currentCoolTime);
				useCoolTimeImage.fillAmount = currentCoolTime / startCoolTime;
                timeText.Clear();
                timeText.Append(((int)time.TotalMinutes).ToString()).Append(" : ").Append(time.Seconds.ToString("D2"));
                useTimeText.text = timeText.ToString();
				useCoolTimeImage.gameObject.SetActive(true);
				useTimeText.gameObject.SetActive(true);

				if (currentCoolTime <= 0)
				{
					useCoolTimeImage.gameObject.SetActive(false);
					useTimeText.gameObject.SetActive(false);
					isActiveSubCoolTime = false;
					yield break;
				}
			}

			yield return Timing.WaitForOneFrame;
		}
	}
}
