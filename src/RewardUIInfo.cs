/*
 * Holds the icon image and amount text of one reward entry.
 */
using UnityEngine;

public class RewardUIInfo : MonoBehaviour
{
  public UnityEngine.UI.Image icon;
  public UnityEngine.UI.Text amountText;
}
