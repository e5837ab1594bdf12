/*
 * Shows a random line of dialogue for a character at random intervals, fading a canvas group in
 * and out around it. Awake fills in any missing text or fade references and subscribes to language
 * changes, and Start hides the panel, picks the dialogue key for the current language and starts
 * MessageLoop tagged with this GameObject. MessageLoop reads its lines from the DialogueDB table
 * of GameDataBase under currentUID, avoiding the previous index where it can. OnDestroy removes
 * the language listener and kills the coroutines started under this GameObject's tag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MEC;
using Assets.SimpleLocalization;

public class DialogueCharacter : MonoBehaviour
{
    /// <summary>
    /// Seconds a line stays up after its fade-in starts, before the fade-out is requested.
    /// </summary>
    public float visibleTime = 5f;
    /// <summary>
    /// Bounds for the float Random.Range wait before each line; the defaults give a pause of 3 to 6
    /// seconds.
    /// </summary>
    public float dialogueMinDelay = 3f;
    public float dialogueMaxDelay = 6f;
    /// <summary>
    /// One buffer reused for every line, cleared before each new text is appended.
    /// </summary>
    FastString currentMessage = new FastString(64);

    /// <summary>
    /// Starts at -1 so the first index drawn can never count as a repeat.
    /// </summary>
    int prevMessageNum = -1;

    int currentMessageNum = 0;
    /// <summary>
    /// Dialogue key used for Korean; the three suffixed fields serve English, Japanese and Chinese
    /// in Language.
    /// </summary>
    public string messageUID;
    public string messageUID_E;
    public string messageUID_JP;
    public string messageUID_CN;
    /// <summary>
    /// Key into DialogueDB, set by Language and read on every pass of MessageLoop.
    /// </summary>
    public string currentUID = null;

    public CanvasGropuFadeEvent fadeEvent;
    public Text dialogueText;

    public void Awake()
    {
        if (dialogueText == null)
        {
            dialogueText = GetComponentInChildren<Text>();
        }
        if(fadeEvent == null)
        {
            fadeEvent = GetComponent<CanvasGropuFadeEvent>();
        }
        // Clears the text so nothing shows before the first line is chosen.
        dialogueText.text = string.Empty;
        LocalizationManager.changeEvent.AddListener(ChangeLanguage);
    }
    void Start()
    {
        // Starts fully transparent, so the panel is hidden until MessageLoop fades a line in.
        fadeEvent.SetCgAlpha(0);
        Language();
        // Entering camera mode fades the panel out over 0.35 seconds without stopping the loop.
        SingletonGeneric<GameManager>.Instance.CameraModeHandle.AddListener(() =>
        {
            fadeEvent.FadeEvent(0, 0.35f, 0f, null);
        });
        // Tagging the coroutine with gameObject is what lets OnDestroy stop it with
        // KillCoroutines.
        Timing.RunCoroutine(MessageLoop(), Segment.Update, gameObject);
    }

    /// <summary>
    /// If the language is none of the four handled here, currentUID keeps its previous value.
    /// </summary>
    private void Language()
    {
        
        if (LocalizationManager.Language == GameLanguageList.English)
        {
            currentUID = messageUID_E;
        }
        else if (LocalizationManager.Language == GameLanguageList.Korea)
        {
            currentUID = messageUID;
        }
        else if (LocalizationManager.Language == GameLanguageList.Japanese)
        {
            currentUID = messageUID_JP;
        }
        else if (LocalizationManager.Language == GameLanguageList.Chinese)
        {
            currentUID = messageUID_CN;
        }
    }

    private void OnDestroy()
    {
        LocalizationManager.changeEvent.RemoveListener(ChangeLanguage);
        Timing.KillCoroutines(gameObject);
    }

    private void ChangeLanguage()
    {
        Language();
    }

    IEnumerator<float> MessageLoop()
    {
        yield return Timing.WaitForOneFrame;

        while (true)
        {
            if (SingletonGeneric<GameManager>.Instance != null && SingletonGeneric<GameManager>.Instance.IsGameStart
                        && !SingletonGeneric<GameManager>.Instance.isScreenMode)
            {
                // After this wait, screen mode is checked again, since it may have turned on
                // during the delay.
                yield return Timing.WaitForSeconds(Random.Range(dialogueMinDelay, dialogueMaxDelay));

                if (SingletonGeneric<GameDataBase>.Instance.Data.DialogueDB.ContainsKey(currentUID)
                    && !SingletonGeneric<GameManager>.Instance.isScreenMode)
                {
                    // Int Random.Range excludes its upper bound, so Count picks any line. For
                    // example, a Count of 4 yields 0 to 3.
                    currentMessageNum = UnityEngine.Random.Range(0, SingletonGeneric<GameDataBase>.Instance.Data.DialogueDB[currentUID].Count);

                    if (currentMessageNum != prevMessageNum)
                    {
                        prevMessageNum = currentMessageNum;
                    }
                    else if (SingletonGeneric<GameDataBase>.Instance.Data.DialogueDB[currentUID].Count > 1)
                    {
                        // Draws again once per frame until the index differs from the previous
                        // one. A single line has no other index, so it is said again.
                        while (true)
                        {
                            currentMessageNum = UnityEngine.Random.Range(0, SingletonGeneric<GameDataBase>.Instance.Data.DialogueDB[currentUID].Count);

                            if (currentMessageNum != prevMessageNum)
                            {
                                prevMessageNum = currentMessageNum;
                                break;
                            }
                            else
                            {
                                yield return Timing.WaitForOneFrame;
                            }
                        }
                    }

                    // Lines that are empty strings are skipped, with no fade, but their index
                    // still becomes prevMessageNum.
                    currentMessage.Clear();

                    if (SingletonGeneric<GameDataBase>.Instance.Data.DialogueDB[currentUID][currentMessageNum] != string.Empty)
                    {
                        currentMessage.Append(SingletonGeneric<GameDataBase>.Instance.Data.DialogueDB[currentUID][currentMessageNum]);
                        
                        if(dialogueText.text != null)
                        {
                            dialogueText.text = currentMessage.ToString();
                        }
                        // With the default values and a delay of 4.2 seconds, the fade-in starts
                        // at 4.2 seconds and the fade-out at 9.2 seconds.
                        fadeEvent.FadeEvent(1, 0.35f, 0f, null);
                        yield return Timing.WaitForSeconds(visibleTime);
                        fadeEvent.FadeEvent(0, 0.35f, 0f, null);
                    }
                }
            }

            // Each pass ends with a one-frame wait, so the loop yields even while the game has not
            // started.
            yield return Timing.WaitForOneFrame;
        }
    }
}
