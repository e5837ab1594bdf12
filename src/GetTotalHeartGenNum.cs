/*
 * Shows the total heart generation per second as "+value /s", with the value formatted by
 * MoneyUnit. It recomputes on enable, on every main cake level-up and on every RefreshTotalGenUI
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetTotalHeartGenNum : MonoBehaviour
{
	public Text text;

	/// <summary>
	/// One FastString is reused for each update and cleared before each rebuild.
	/// </summary>
	private FastString faststr = new FastString(16);

	private void OnEnable()
	{
		SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.AddListener(changeHeartGenEvent);
		SingletonGeneric<GameManager>.Instance.RefreshTotalGenUI.AddListener(SetValue);
		SetValue();
	}

	private void OnDisable()
	{
		if (SingletonGeneric<GameManager>.Instance != null)
		{
			SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.RemoveListener(changeHeartGenEvent);
			SingletonGeneric<GameManager>.Instance.RefreshTotalGenUI.RemoveListener(SetValue);
		}
	}

	private void changeHeartGenEvent(int level)
	{
		// The new level is ignored, because the total is always recomputed from GameManager.
		SetValue();
	}

	private void SetValue()
	{
		// The text is set inside the callback, so it changes whenever GameManager delivers the
		// value, not necessarily during this call.
		SingletonGeneric<GameManager>.Instance.CorutineGetAllHeartGenValueSecond(delegate (string value)
		{
			faststr.Clear();
			faststr.Append("+").Append(SingletonGeneric<GameManager>.Instance.MoneyUnit(value)).Append(" /s");
			text.text = faststr.ToString();
		});
	}
}
