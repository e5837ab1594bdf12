/*
 * Holds the icon and amount label that MissionAchNode.InitUI fills for each reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardNode : MonoBehaviour
{
    public Image iconImage;
    public Text amountText;

}
