/*
 * Updates the attached Text whenever the main cake level-up reward relay fires: reward type 0
 * shows the first fixed message, any other value the second.
 */
using UnityEngine;
using UnityEngine.UI;

public class CakeLevelOpenText : MonoBehaviour {
    private Text text;
    private void Awake() {
        text = GetComponent<Text>();
        SingletonGeneric<PlayerDataManager>.Instance.mainCakeLevelUpRewardType.AddListener(LevelUpMessage);
    }

    private void LevelUpMessage(int type) {
        if (type == 0) {
            text.text = "새로운 건물이 생겼습니다";
        }
        else {
            text.text = "새로운 지역이 열렸습니다";
        }
    }
}
