/*
 * Lets the player pick a nickname. The OK button is enabled once the edited text is valid, and
 * confirming saves the name and triggers the linked UI control.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class NickNameUI : MonoBehaviour 
{
    public InputField nameInputUI;
    public Button okButton;
    public UIControlButton openUI;
    void Start () 
    {
        okButton.onClick.AddListener(OkClickEvent);
        nameInputUI.onEndEdit.AddListener(OnValueChange);
    }

    /// <summary>
    /// Accepts only non-empty strings made of ASCII letters, digits and precomposed Hangul
    /// syllables. The explicit empty check is needed because the pattern's * also matches "".
    /// </summary>
    public bool isVaildStr(string str)
    {
        if (str == string.Empty)
        {
            return false;
        }

        string pattern = "^[a-zA-Z0-9가-힣]*$";
        return Regex.IsMatch(str, pattern);
    }



    /// <summary>
    /// Hooked to onEndEdit, so this runs when editing ends, not on every keystroke.
    /// </summary>
    void OnValueChange(string str)
    {
        if (nameInputUI.text == string.Empty)
        {
            okButton.interactable = false;
        }

        if (isVaildStr(str))
        {
            okButton.interactable = true;
        }
        else
        {
            okButton.interactable = false;
        }
    }

    public void OkClickEvent()
    {
        if (nameInputUI.text == string.Empty)
        {
            return;
        }

        // The text is validated again here because the button state is refreshed only when an edit
        // ends.
        if (isVaildStr(nameInputUI.text))
        {
            if (SingletonGeneric<PlayerDataManager>.Instance != null)
            {
                SingletonGeneric<PlayerDataManager>.Instance.PlayerSetNickName(nameInputUI.text);
            }

            if(openUI != null)
            {
                openUI.Event();
            }
        }

    }
}
