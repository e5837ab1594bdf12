/*
 * Holds a title and amount label for a mission with a completion flag; setting IsComplete shows or
 * hides the missionComplete object to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCakeText : MonoBehaviour
{
    public Text titleText      = null;
    public Text amountText     = null;

    private bool isComplete  = false;

    [SerializeField] private GameObject missionComplete = null;
    public bool IsComplete
    {
        set
        {
            // Both the flag and the object's active state are updated on every set, even when the
            // value is unchanged.
            isComplete                   = value;

            if (isComplete)
            {
                missionComplete.SetActive(true);
            }
            else
            {
                missionComplete.SetActive(false);
            }
        }
        get
        {
            return isComplete;
        }
    }
}
