/*
 * Runs the panel for levelling up the main cake. It shows the next level and its price, and keeps
 * the level-up button interactable only while the player's money covers that price. A tap spends
 * the money, raises the level and plays the level-up animation. While enabled, the panel listens
 * to GameManager.mainCakeLevelUp and PlayerDataManager.PlayerChangeGold. When the level-up close
 * animation ends at level 10, a one-time mission tutorial coroutine runs; it steps through
 * messages and buttons by waiting on taps or on phaseStep, which the tutorial buttons' listeners
 * advance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.SimpleLocalization;
using MEC;

public class CakePanelUIManager : MonoBehaviour
{
	public UnityEngine.UI.Image openBuildIcon;
	public Button levelUpButton;
	public Text nextLevelUpPrice;
	public Text nextLevelText;

	private bool pressCheck;

	private void Start()
	{
		// Registered once in Start, while the event subscriptions in OnEnable are added on each
		// enable and removed on each disable.
		levelUpButton.onClick.AddListener(MainCakeLevelUp);
	}

	private void OnEnable()
	{
		SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.AddListener(CakeLevelUpEvent);
		SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.AddListener(ChangeMoneyRefresh);
		// Refresh defers its read by a frame, but ChangeMoneyRefresh updates the button state
		// right away.
		Refresh();
		ChangeMoneyRefresh();
	}

	private void OnDisable()
	{
		if (SingletonGeneric<GameManager>.Instance != null)
		{
			SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.RemoveListener(CakeLevelUpEvent);
			SingletonGeneric<PlayerDataManager>.Instance.PlayerChangeGold.RemoveListener(ChangeMoneyRefresh);
		}
	}

	public void Refresh()
	{
		Timing.RunCoroutine(RefreshEvent());
	}

	private IEnumerator<float> RefreshEvent()
	{
		// In MEC, yielding float.NegativeInfinity waits one frame, so the level is read after
		// changes made earlier in the same frame.
		yield return float.NegativeInfinity;
		int level = SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel();
		// The current level is used as a zero-based index to the next level's row. At or beyond
		// Count there is no next row, so for example a Count of 30 with level 30 shows MAX.
		if (level >= SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB.Count)
		{
			nextLevelText.text = "MAX";
			nextLevelUpPrice.text = "-";
		}
		else
		{
			string price = SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB[level].price;
			nextLevelUpPrice.text = SingletonGeneric<GameManager>.Instance.MoneyUnit(price);
			// Level 4 reads the price from row 4 and shows 5 as the next level.
			nextLevelText.text = (level + 1).ToString();
		}
	}

	/// <summary>
	/// pressCheck blocks a second tap while the first is still processing. It is set only once the
	/// level-up goes ahead, so a tap refused with a notice leaves the next tap free.
	/// </summary>
	public void MainCakeLevelUp()
	{
		// A tap that arrives during a UI animation, or while pressCheck is set, is refused with
		// the close sound and clears pressCheck.
		if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim || pressCheck)
		{
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
			pressCheck = false;
			return;
		}
		int mainCakeLevel = SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel();
		// The tap is refused with the Pop_LevelUp popup when the current cake's UnlockLevel
		// differs from that of the cake returned by NextCakeUID(0). This check is skipped if the
		// current cake UID is not in MainCakeDB.
		if (SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB.ContainsKey(SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID))
		{
			int unlockLevel = SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB[SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeUID].UnlockLevel;
			int nextCakeUnlockLevel = SingletonGeneric<GameDataBase>.Instance.Data.MainCakeDB[SingletonGeneric<PlayerDataManager>.Instance.NextCakeUID(0)].UnlockLevel;
			if (unlockLevel != nextCakeUnlockLevel)
			{
				SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("Pop_LevelUp"));
				return;
			}
		}
		// This is the same max-level bound used in RefreshEvent; past it there is no price to
		// charge.
		if (mainCakeLevel >= SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB.Count)
		{
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
			return;
		}
			string price = SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB[mainCakeLevel].price;
		// Money and price are numeric strings compared by StringMath.isBiggerHigh. When it returns
		// false, the tap only plays the close sound.
		if (StringMath.isBiggerHigh(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney(), price))
		{
			// The level-up is refused while the player character is moving along a nav link, and
			// no money is taken.
			if (SingletonGeneric<GameManager>.Instance.playerChar.isNavLinkMove)
			{
				SingletonGeneric<UIManager>.Instance.ShowPopup(LocalizationManager.Localize("LevelUpStop"));
				return;
			}
			pressCheck = true;
			// ChangeMoneyRefresh, called a few steps below, checks the button again against the
			// new level's price. It re-enables the button if the remaining money still covers the
			// next level.
			levelUpButton.interactable = false;
			SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseMoney(price);
			SingletonGeneric<PlayerDataManager>.Instance.MainCakeLevelUpEvent();
			SingletonGeneric<GameManager>.Instance.RefreshCakeLevelUp();
			ChangeMoneyRefresh();
			Refresh();
			if (SingletonGeneric<GameManager>.Instance.IsGameStart)
			{
				// The level-up animation plays only after the game has started. Its callback
				// starts LevelUpUIEvent, which waits for a release before closing the animation.
				SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CakeLevelUp", false, delegate
				{
					Timing.RunCoroutine(LevelUpUIEvent());
				});
			}
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.CakeLevelUP);
		}
		else
		{
			SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE, true);
		}
		pressCheck = false;
	}

	private void ChangeMoneyRefresh()
	{
		// When money is exactly "0", or the cake is at max level, the button's interactable state
		// is left unchanged.
		if (!(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney() == "0"))
		{
			int mainCakeLevel = SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel();
			if (mainCakeLevel < SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB.Count)
			{
				if (StringMath.isBiggerHigh(SingletonGeneric<PlayerDataManager>.Instance.PlayerGetMoney(), SingletonGeneric<GameDataBase>.Instance.Data.MainCakeLevelDB[mainCakeLevel].price))
				{
					levelUpButton.interactable = true;
				}
				else
				{
					levelUpButton.interactable = false;
				}
			}
		}
	}

	private void CakeLevelUpEvent(int level)
	{
		// The event's level is shown plus one, matching the next-level number that RefreshEvent
		// displays.
		level++;
		nextLevelText.text = level.ToString();
	}

	private IEnumerator<float> LevelUpUIEvent()
	{
		while (true)
		{
			// Polls once per frame for a mouse or touch release, then plays the close animation
			// and ends.
			if (Input.GetMouseButtonUp(0))
			{
				SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CakeLevelUpClose", false, delegate
				{
					// The mission tutorial starts only when the level is exactly 10 and the
					// MissionTutorial preference is still 0.
					if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() == 10 && PlayerPrefs.GetInt("MissionTutorial", 0) == 0)
					{
						Timing.RunCoroutine(MissionTutorial());
					}
				});
				break;
			}
			yield return float.NegativeInfinity;
		}
	}

	private IEnumerator<float> MissionTutorial()
	{
		SingletonGeneric<GameManager>.Instance.tutorialManager.ClearMessage();
		int phaseStep = 0;
		bool isUIopen = false;
		SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialOpen", false, delegate
		{
			SingletonGeneric<GameManager>.Instance.tutorialManager.SetMessageBoxText(LocalizationManager.Localize("Tutorial_15"));
			SingletonGeneric<GameManager>.Instance.tutorialManager.charImage.sprite = SingletonGeneric<GameManager>.Instance.tutorialManager.charSprite[0];
			isUIopen = true;
		});
		yield return Timing.WaitForSeconds(0.1f);
		while (true)
		{
			// isUIopen becomes true only in the TutorialOpen animation callback, so taps before
			// that animation finishes are ignored.
			if (Input.GetMouseButtonDown(0) & isUIopen)
			{
				// When GetComplete is false, a tap calls Skip instead of advancing, so another tap
				// is needed to move on.
				if (SingletonGeneric<GameManager>.Instance.tutorialManager.GetComplete)
				{
					SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
					SingletonGeneric<GameManager>.Instance.tutorialManager.SetMessageBoxText(LocalizationManager.Localize("Tutorial_16"));
					SingletonGeneric<GameManager>.Instance.tutorialManager.charImage.sprite = SingletonGeneric<GameManager>.Instance.tutorialManager.charSprite[1];
					phaseStep = 1;
					break;
				}
				SingletonGeneric<GameManager>.Instance.tutorialManager.Skip();
				yield return float.NegativeInfinity;
			}
			yield return float.NegativeInfinity;
		}
		yield return Timing.WaitForSeconds(0.1f);
		while (true)
		{
			if (Input.GetMouseButtonDown(0) && phaseStep == 1)
			{
				if (SingletonGeneric<GameManager>.Instance.tutorialManager.GetComplete)
				{
					SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
					SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[7].SetActive(true);
					Button tempButton = SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[7].GetComponentInChildren<Button>();
					// phaseStep is captured by this closure, which is how the polling loop below
					// sees it become 2. The listener then removes every listener on that button.
					tempButton.onClick.AddListener(delegate
					{
						SingletonGeneric<PlayerDataManager>.Instance.AlertCheck.Dispatch(AlertType.Mini, true);
						SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
						SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[7].SetActive(false);
						phaseStep = 2;
						tempButton.onClick.RemoveAllListeners();
					});
					break;
				}
				SingletonGeneric<GameManager>.Instance.tutorialManager.Skip();
				yield return float.NegativeInfinity;
			}
			yield return float.NegativeInfinity;
		}
		while (true)
		{
			// Polls phaseStep each frame until the tutoObj[7] button sets it to 2.
			if (phaseStep == 2)
			{
				SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("OpenMissionCake", false, delegate
				{
					SingletonGeneric<GameManager>.Instance.miniScrollControl.JumpTo(0);
					SingletonGeneric<GameManager>.Instance.tutorialManager.SetMessageBoxText(LocalizationManager.Localize("Tutorial_17"));
					SingletonGeneric<GameManager>.Instance.tutorialManager.charImage.sprite = SingletonGeneric<GameManager>.Instance.tutorialManager.charSprite[3];
					SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[8].SetActive(true);
					Button tempButton = SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[8].GetComponentInChildren<Button>();
					tempButton.onClick.AddListener(delegate
					{
						SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE, true);
						SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[8].SetActive(false);
						// Setting phaseStep to 3 releases the next loop, which shows the
						// Tutorial_18 message.
						phaseStep = 3;
						SingletonGeneric<GameManager>.Instance.MissionCakeMini();
						tempButton.onClick.RemoveAllListeners();
					});
				});
				break;
			}
			yield return float.NegativeInfinity;
		}
		while (true)
		{
			if (phaseStep == 3)
			{
				yield return Timing.WaitForSeconds(0.35f);
				SingletonGeneric<GameManager>.Instance.tutorialManager.SetMessageBoxText(LocalizationManager.Localize("Tutorial_18"));
				SingletonGeneric<GameManager>.Instance.tutorialManager.charImage.sprite = SingletonGeneric<GameManager>.Instance.tutorialManager.charSprite[4];
				SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[9].SetActive(true);
				phaseStep = 4;
				break;
			}
			yield return float.NegativeInfinity;
		}
		while (true)
		{
			// This last step mirrors the first: an incomplete message is skipped, and a tap on a
			// complete one hides tutoObj[9] and closes the tutorial UI.
			if (Input.GetMouseButtonDown(0) && phaseStep == 4)
			{
				if (SingletonGeneric<GameManager>.Instance.tutorialManager.GetComplete)
				{
					SingletonGeneric<GameManager>.Instance.tutorialManager.tutoObj[9].SetActive(false);
					SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("TutorialClose", false, null);
					break;
				}
				SingletonGeneric<GameManager>.Instance.tutorialManager.Skip();
			}
			yield return float.NegativeInfinity;
		}
		yield return 0f;
	}
}
