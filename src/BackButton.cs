/*
 * Makes the Escape key act as a click on this button and tells UIManager whether the back key may
 * exit the app. Each frame, Update ignores the key while a UI animation plays, while IsStopOpenUI
 * is set and a menu, base menu or screen mode is open, after one click when isOnlyOnes is set,
 * while isStop is set, and during a tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BackButton : BaseButton
{
	[SerializeField]
	private bool isStop;

	public bool IsStopOpenUI;

	public bool IsStop
	{
		get
		{
			return isStop;
		}
		set
		{
			isStop = value;
		}
	}

	/// <summary>
	/// While a back button is active, the back key does not exit the app. Disabling the last active
	/// one gives exit back.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		if (SingletonGeneric<UIManager>.Instance != null)
		{
			SingletonGeneric<UIManager>.Instance.IsEnableBackExit = false;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (SingletonGeneric<UIManager>.Instance != null)
		{
			SingletonGeneric<UIManager>.Instance.IsEnableBackExit = FindObjectOfType<BackButton>() == null;
		}
	}

	protected virtual void Update()
	{
		if (SingletonGeneric<GameManager>.Instance != null)
		{
			if (SingletonGeneric<GameManager>.Instance.IsOpenUIAnim)
			{
				return;
			}
			if (IsStopOpenUI && (SingletonGeneric<GameManager>.Instance.IsOnMenu || SingletonGeneric<GameManager>.Instance.IsOpenBaseMenu || SingletonGeneric<GameManager>.Instance.isScreenMode))
			{
				return;
			}
		}
		if (isOnlyOnes && isClick)
		{
			return;
		}
		// Escape is checked first, so the other conditions only matter on the frame the key goes
		// down. A missing GameManager does not block the key.
		if (Input.GetKeyDown(KeyCode.Escape) && !isStop && (SingletonGeneric<GameManager>.Instance == null || !SingletonGeneric<GameManager>.Instance.isTutorial))
		{
			button?.onClick.Invoke();
			// Setting isClick here makes an isOnlyOnes button ignore later presses until it is
			// disabled or enabled again, since both of those reset isClick.
			isClick = true;
			ClickButton();
		}
	}
}
