/*
 * Shows the main cake's level in a Text. The value is read on enable and then updated from
 * mainCakeLevelUp while enabled, and it is the event's level as given, not plus one.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMainCakeLevel : MonoBehaviour
{
	public Text text;

	private void OnEnable()
	{
		SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.AddListener(CakeLevelUpEvent);
		text.text = SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel().ToString();
	}

	private void OnDisable()
	{
		if (SingletonGeneric<GameManager>.Instance != null)
		{
			SingletonGeneric<GameManager>.Instance.mainCakeLevelUp.RemoveListener(CakeLevelUpEvent);
		}
	}

	private void CakeLevelUpEvent(int level)
	{
		text.text = level.ToString();
	}
}
