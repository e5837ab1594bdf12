/*
 * Flips a UI Image through spriteList in order, looping, advancing one sprite each time
 * accumulated frame time exceeds animSpeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UguiSpriteAnim : MonoBehaviour {
    public Image uiSpr;
    public Sprite[] spriteList;
    public float animSpeed = 0.15f;
    private float timeCheck;
    private int nextIndex;
    void Update() {
        timeCheck += Time.deltaTime;
        if (timeCheck > animSpeed) {
            uiSpr.sprite = spriteList[nextIndex];
            // Resetting to 0 drops the overshoot, so each sprite shows slightly longer than
            // animSpeed.
            timeCheck = 0;
            nextIndex++;
        }

        if (nextIndex >= spriteList.Length) {
            nextIndex = 0;
        }
    }
}
