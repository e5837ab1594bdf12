/*
 * Represents one cash-shop entry, keyed by itemUID into CashShopItemDBDic. InitButton shows either
 * an ad button or a buy button. Both check the item's cooldown stored in PlayerDataManager, then
 * start a rewarded ad or an in-app purchase whose result callback grants the item through
 * GetReward. While a cooldown runs, a coroutine polls the stored seconds each frame, fills
 * coolTimeImage and shows minutes and seconds, and stops at zero. When GameManager raises
 * onFocusDisable, FocusDisable subtracts the time elapsed since the saved time from the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization;
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine.Events;
using UnityEngine.Monetization;

public class CashShopItemUIObj : MonoBehaviour
{
	public string itemUID;

	private string inappID;

	public Text nameText;

	public Text desText;

	public Text priceText;

	public Text coolTimeText;

	[Space]
	public Image itemIcon;

	public Image coolTimeImage;

	[Space]
	public Button buyButton;

	[Header("Ad Item")]
	public Button adButton;

	private bool isStartCoolTime;

	private bool isAdType;

	public string InappID
	{
		private get
		{
			return inappID;
		}
		set
		{
			inappID = value;
		}
	}

	private void Awake()
	{
		LocalizationManager.changeEvent.AddListener(ChangeLan);
		// These subscriptions are made in Awake and removed in OnDestroy, so they stay active
		// while the object is disabled.
		SingletonGeneric<GameManager>.Instance.onFocusDisable.AddListener(FocusDisable);
	}

	private void OnDestroy()
	{
		LocalizationManager.changeEvent.RemoveListener(ChangeLan);
		if (SingletonGeneric<GameManager>.Instance != null)
		{
			SingletonGeneric<GameManager>.Instance.onFocusDisable.RemoveListener(FocusDisable);
		}
	}

	private void FocusDisable(DateTime time)
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd && SingletonGeneric<PlayerDataManager>.Instance.PlayerGetShopItemCoolTime(itemUID) > 0f)
		{
			// Elapsed time is measured from the saved SaveTime string, parsed with
			// Convert.ToDateTime. For example, a saved 10:00:00 and a given 10:02:30 reduce the
			// cooldown by 150.
			TimeSpan timeSpan = time - Convert.ToDateTime(SingletonGeneric<PlayerDataManager>.Instance.Savefile.Load<string>(CommonSaveString.SaveTime));
			// The cast truncates fractional seconds, so 150.9 seconds counts as 150.
			int decreaseAmount = (int)timeSpan.TotalSeconds;
			SingletonGeneric<PlayerDataManager>.Instance.PlayerSetShopItemCoolTimeDecrease(itemUID, decreaseAmount);
		}
	}

	private void ChangeLan()
	{
		Refresh();
	}

	private void OnEnable()
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd && SingletonGeneric<PlayerDataManager>.Instance.PlayerGetShopItemCoolTime(itemUID) > 0f)
		{
			// The cooldown display is restarted on enable while time remains. The isStartCoolTime
			// guard in StartCoolTime stops a second coroutine from starting.
			StartCoolTime();
		}
	}

	public void InitButton(int adType)
	{
		// adType values other than 0 or 1 leave both buttons unchanged and attach no listener.
		switch (adType)
		{
		case 1:
			buyButton.gameObject.SetActive(false);
			adButton.gameObject.SetActive(true);
			adButton.onClick.AddListener(clickAdButtonEvent);
			isAdType = true;
			break;
		case 0:
			adButton.gameObject.SetActive(false);
			buyButton.gameObject.SetActive(true);
			buyButton.onClick.AddListener(clickBuyItemEvent);
			isAdType = false;
			break;
		}
	}

	public void Refresh()
	{
		ShopItemData shopItemData = SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic[itemUID];
		nameText.text = SingletonGeneric<GameDataBase>.Instance.GetCashShopName(shopItemData.UID);
		if (isAdType)
		{
			// Amount is passed as the format argument of the localized text, and the key depends
			// on the button type.
			desText.text = LocalizationManager.Localize("CashShop_Ad", shopItemData.Amount);
		}
		else
		{
			desText.text = LocalizationManager.Localize("CashShop_Buy", shopItemData.Amount);
		}
		priceText.text = shopItemData.Price + " $";
		itemIcon.sprite = ResourceLoadManager.Load<Sprite>(SingletonGeneric<GameDataBase>.Instance.skilliconPath + shopItemData.Icon);
	}

	private void clickAdButtonEvent()
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetShopItemCoolTime(itemUID) <= 0f)
		{
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
			// The listener is added before the ad is shown so the result reaches rewardCallBack,
			// which removes itself on its first call.
			SingletonGeneric<UnityAdsManager>.Instance.adCallBack.AddListener(rewardCallBack);
			SingletonGeneric<UnityAdsManager>.Instance.RewardShowAD();
		}
		else
		{
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_CoolTime"));
		}
	}
	
	public void rewardCallBack(ShowResult result)
	{
		SingletonGeneric<UnityAdsManager>.Instance.adCallBack.RemoveListener(rewardCallBack);
		// Only a Finished ad sets the cooldown and grants the reward. Skipped and Failed both show
		// Ad_RewardX and change nothing.
		if (result == ShowResult.Finished)
		{
			SingletonGeneric<PlayerDataManager>.Instance.PlayerSetShopItemCoolTime(itemUID, SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic[itemUID].CoolTime);
			SingletonGeneric<PlayerDataManager>.Instance.PlayerAddViewAdCount();
			SingletonGeneric<PlayerDataManager>.Instance.ShowAdEvent.Dispatch();
			StartCoolTime();
			GetReward();
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Ad_RewardOK"));
		}
		else if (result == ShowResult.Skipped)
		{
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Ad_RewardX"));
		}
		else if (result == ShowResult.Failed)
		{
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Ad_RewardX"));
		}
	}

	private void clickBuyItemEvent()
	{
		if (SingletonGeneric<PlayerDataManager>.Instance.PlayerGetShopItemCoolTime(itemUID) <= 0f)
		{
			// isUseInApp is a lock on GameManager, shared by every shop item, that buyResult
			// releases. While a purchase is pending, taps on any item return silently.
			if (SingletonGeneric<GameManager>.Instance.isUseInApp) return;
			if (!SingletonGeneric<GlobalManager>.Instance.NetworkCheck())
            {
				SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_Network"));
				return;
            }

			SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(true);
			SingletonGeneric<GameManager>.Instance.isUseInApp = true;
			// Removing before adding keeps repeated taps from stacking duplicate listeners.
			SingletonGeneric<IapManager>.Instance.resultCallback.RemoveListener(buyResult);
			SingletonGeneric<IapManager>.Instance.resultCallback.AddListener(buyResult);
			// The item's ItemName entry under the key "KR" is what gets passed to BuyConsumeItem.
			SingletonGeneric<IapManager>.Instance.BuyConsumeItem(SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic[itemUID].ItemName["KR"]);
		}
		else
		{
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_CoolTime"));
		}
	}

	private void buyResult(bool result)
	{
		SingletonGeneric<IapManager>.Instance.resultCallback.RemoveListener(buyResult);
		if (result)
        {
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
			GetReward();
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_BuyCheck"));
		}
		else
        {
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
			SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_BuyFail"));
		}
		// The indicator and the lock are released on both success and failure.
		SingletonGeneric<FirebaseManager>.Instance.EnableIndicator(false);
		SingletonGeneric<GameManager>.Instance.isUseInApp = false;
	}

	private void GetReward()
	{
		ShopItemData item = SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic[itemUID];
		// ShopType 0 adds money equal to the heart-generation value times Amount, and that money
		// arrives through a callback. Type 1 starts the item's cooldown and dispatches
		// heartGenChangeEvent. Type 2 adds Amount gems. Any other type grants nothing, but the
		// data is still saved.
		if (item.ShopType == 0)
		{
			SingletonGeneric<GameManager>.Instance.CorutineGetAllHeartGenValue(delegate (string value)
			{
				SingletonGeneric<PlayerDataManager>.Instance.PlayerAddMoney(StringMath.MulNumString(value, item.Amount));
			});
		}
		else if (item.ShopType == 1)
		{
			SingletonGeneric<PlayerDataManager>.Instance.PlayerSetShopItemCoolTime(itemUID, SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic[itemUID].CoolTime);
			StartCoolTime();
			SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.Dispatch();
		}
		else if (item.ShopType == 2)
		{
			SingletonGeneric<PlayerDataManager>.Instance.PlayerAddGem(item.Amount);
		}
		SingletonGeneric<PlayerDataManager>.Instance.Save();
	}



	private IEnumerator<float> AdAlert()
	{
		yield return 0f;
	}
	private void StartCoolTime()
	{
		// The guard keeps repeated calls from starting a second polling coroutine while one is
		// running.
		if (!isStartCoolTime)
		{
			isStartCoolTime = true;
			coolTimeImage.gameObject.SetActive(true);
			coolTimeImage.fillAmount = 1f;
			Timing.RunCoroutine(GetPlayerCoolTime());
		}
	}

	private IEnumerator<float> GetPlayerCoolTime()
	{
		int startCoolTime = SingletonGeneric<GameDataBase>.Instance.Data.CashShopItemDBDic[itemUID].CoolTime;
		float currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetShopItemCoolTime(itemUID);
		TimeSpan timeSpan = TimeSpan.FromSeconds(currentCoolTime);
		FastString timeText = new FastString(16);
		coolTimeText.gameObject.SetActive(true);
		while (true)
		{
			// While the object is inactive the loop keeps running but skips all updates, so the
			// display resumes when the object is shown again.
			if (gameObject.activeInHierarchy)
			{
				currentCoolTime = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetShopItemCoolTime(itemUID);
				timeSpan = TimeSpan.FromSeconds(currentCoolTime);
				if (currentCoolTime > 0f)
				{
					// The fill is the remaining share of the item's full cooldown. With a CoolTime
					// of 300 and 150 seconds left, it is 0.5.
					coolTimeImage.fillAmount = currentCoolTime / startCoolTime;
				}
				else
				{
					coolTimeImage.gameObject.SetActive(false);
					coolTimeImage.fillAmount = 0f;
					adButton.interactable = true;
					coolTimeText.gameObject.SetActive(false);
					// Clearing the flag lets a later StartCoolTime launch a new coroutine.
					isStartCoolTime = false;

					if (SingletonGeneric<PlayerDataManager>.Instance != null)
                    {
						SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(AlertType.GemAd, true);
					}
					yield break;
				}
				timeText.Clear();
				// The text is total minutes, then seconds as two digits; for example, 125 seconds
				// shows "2 : 05".
				timeText.Append(((int)timeSpan.TotalMinutes).ToString()).Append(" : ").Append(timeSpan.Seconds.ToString("D2"));
				coolTimeText.text = timeText.ToString();
			}
			yield return float.NegativeInfinity;
		}
	}
}
