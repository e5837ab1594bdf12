using System.Linq;
using System.Collections.Generic;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Class <c>TutorialManagerUI</c>
/// Tutorial UI Manager Class.
/// </summary>
public class TutorialManagerUI : MonoBehaviour
{
    /// <summary>
    /// Target Pointing Image Obj
    /// </summary>
    [Header("UI Data")]
    [Space]
    public Transform arrowImage;
    
    /// <summary>
    /// Target Visual Box Obj
    /// </summary>
    public Transform visualBoxImage;

    /// <summary>
    /// Character Icon Image
    /// </summary>
    public Image charImage;
    
    /// <summary>
    /// Character Sprites
    /// </summary>
    public Sprite[] charSprite;
    
    /// <summary>
    /// Message Box Text
    /// </summary>
    [Space]
    public TextTyper messageBoxText;
    
    /// <summary>
    /// Message Name Text
    /// </summary>
    public Text nameText;

    /// <summary>
    /// Mission Guide Tutorial Obj
    /// </summary>
    [Space]
    public List<GameObject> tutoObj;

    /// <summary>
    /// Follow UI Component
    /// </summary>
    [Space]
    public UIFollowTarget tutorialTargetUI;

    /// <summary>
    /// Text Print Complete
    /// </summary>
    private bool isComplete;
    
    /// <summary>
    /// Get Complete Status
    /// </summary>
    public bool GetComplete
    {
        get
        {
            // True only after TextTyper reports the printed text as finished; cleared by each new
            // message or clear.
            if (isComplete)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Awake 
    /// </summary>
    private void Awake()
    {
        if (messageBoxText != null)
        {
            // Without a typer the completion flag is never set, so GetComplete stays false.
            messageBoxText.PrintCompleted.AddListener(OnPrintCompleted);
        }
    }

    /// <summary>
    /// Set Target Text Name
    /// </summary>
    /// <param name="name"></param>
    public void SetTextName(string name)
    {
        nameText.text = name;
    }
    
    /// <summary>
    /// Message Box Clear
    /// </summary>
    public void ClearMessage()
    {
        isComplete = false;
        messageBoxText.Clear();
    }

    /// <summary>
    /// By Letter Print
    /// </summary>
    /// <param name="text"></param>
    public void SetMessageBoxText(string text)
    {
        // Reset before typing so the flag from the previous message cannot make GetComplete return
        // true early.
        isComplete = false;
        messageBoxText.TypeText(text);
    }
    
    /// <summary>
    /// Message Printer Event
    /// </summary>
    private void OnPrintCompleted()
    {
        isComplete = true;
    }

    /// <summary>
    /// By Letter Skip
    /// </summary>
    public void Skip()
    {
        // Finishing the text early also raises PrintCompleted, which sets the completion flag.
        messageBoxText.Skip();
    }
}
