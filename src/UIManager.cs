using System;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.Events;
using Malee;

/// <summary>
/// Class UIManager
/// UI Manager Class
/// </summary>
public class UIManager : SingletonGeneric<UIManager>
{
    /// <summary>
    /// Class UIPanelLIST
    /// </summary>
    [Serializable]
    public class UIPanelLIST : ReorderableArray<UIInfo>
    {
    }

    /// <summary>
    /// Class UITagList
    /// </summary>
    [Serializable]
    public class UITagList : ReorderableArray<string>
    {
    }

    /// <summary>
    /// using list for ui tag
    /// lazy search system
    /// </summary>
    /// <remarks> version 1.0 </remarks>
    [Serializable] 
    public class UIInfo
    {
        /// <summary>
        /// UI Server Identifier
        /// </summary>
        [ReadOnly]
        [SerializeField]
        protected int id;
        
        /// <summary>
        /// Target Object
        /// </summary>
        public GameObject obj;
        
        /// <summary>
        /// UI Fade Options
        /// </summary>
        public CanvasGropuFadeEvent fadeEvent;

        #region 프로퍼티

        /// <summary>
        /// Get Set ID
        /// </summary>
        public int Id
        {
            get => id;
            set => id = value;
        }

        #endregion
        
    }

    /// <summary>
    /// Default Screen ID
    /// </summary>
    [SerializeField] private int defaultUINumber;

    /// <summary>
    /// Previous Screen
    /// </summary>
    [ReadOnly] [SerializeField] private int previousUINumber;
    
    /// <summary>
    /// Default Animation Controller
    /// </summary>
    public Animation animationControl;
    
    /// <summary>
    /// UIPanel List
    /// </summary>
    [Reorderable]
    public UIPanelLIST uiPanelList;
 
    /// <summary>
    /// Startup Screen ID
    /// </summary>
    [Space]
    public int defaultMenuID;
    
    /// <summary>
    /// Floating Item Still Working
    /// </summary>
    [Space]
    public GameObject floatingItem;

    /// <summary>
    /// UI Color Options
    /// </summary>
    [Header("UI Color Option")]
    public Color menuActiveColor;
    public Color menuDeActiveColor;


    [Header("Mission Color Option")] public Color missionActiveColor;
    public Color missionDeActiveColor;
    
    /// <summary>
    /// UV Button Image
    /// </summary>
    [Header("Button Sprite")]
    public Sprite normalButtonImage;
    public Sprite normalButtonImageType2;
    public Sprite normalEmptyButtonImage;
    public Sprite upgradeButtonImage;
    public Sprite disableButtonImage;

    /// <summary>
    /// Main UI Fade
    /// </summary>
    [Header("Blur Image")]
    public CanvasGropuFadeEvent blurObj;

    [Header("Exit Pop")]
    public UIOptionManager optionManager;

    [Header("Info Pop")]
    public Animation popAnim;
    public UnityEngine.UI.Text infoPopText;
    
    /// <summary>
    /// Screen Drag Option Setter 
    /// </summary>
    [Space]
    public UnityEngine.EventSystems.EventSystem eventSys;
    private const float inchToCm = 2.54f;

    #region 프로퍼티

    public Dictionary<string, int> UiID
    {
        get => uiID;
        set => uiID = value;
    }
    
    public bool IsEnableBackExit { get => isEnableBackExit; set => isEnableBackExit = value; }
    
    public int DefaultUINumber
    {
        get => defaultUINumber;
        set => defaultUINumber = value;
    }

    public int PreviousUINumber
    {
        get => previousUINumber;
        private set => previousUINumber = value;
    }
    #endregion

    #region UIManager

    /// <summary>
    /// fade speed
    /// </summary>
    [Space]
    public float fadeSpeed = 0.35f;
    /// <summary>
    /// Button Normal Client Color
    /// </summary>
    public Color textNormalColor = Color.white;
    
    /// <summary>
    /// Button Press Client Color
    /// </summary>
    public Color textHoverColor = Color.black;

    /// <summary>
    /// UIList Tag
    /// </summary>
    private Dictionary<string, int> uiID = new Dictionary<string, int>();
          
    /// <summary>
    /// ACTIVE STATUS USING LAST
    /// </summary>
    private bool isEnableBackExit = true;

    private float dragThresholdCM = 0.5f;
    
    #endregion
    
    #region 생성자 & 소멸자

    /// <summary>
    /// UI Manager Awake
    /// </summary>
    public void Awake()
    {
        // Registers this scene object as the singleton so later Instance calls reach it.
        SingletonGeneric<UIManager>.Instance = this;
        
        // Drag threshold scales with screen density: 5 pixels plus 0.5 cm. At 254 dpi, 5 + 0.5 *
        // 254 / 2.54 = 55 pixels.
        if (eventSys != null)
            eventSys.pixelDragThreshold = (int)(5 + dragThresholdCM * Screen.dpi / inchToCm);
        
        DefaultUINumber = defaultMenuID;
        previousUINumber = DefaultUINumber;
    }

    /// <summary>
    /// The back key on the main screen, with no back button active and no menu open, asks to exit.
    /// </summary>
    private void Update()
    {
        if (isEnableBackExit && Input.GetKeyDown(KeyCode.Escape) && !SingletonGeneric<GameManager>.Instance.IsOnMenu)
        {
            optionManager.GameExit();
        }
    }
    #endregion

    #region UI Function

    public void SetPrevNum(int num)
    {
        previousUINumber = num;
    }
    
    //팝업을 제외한 모든 UI창을 끈다.
    public bool UIAllDeactive()
    {
        // Only panels in uiPanelList are turned off; popups outside the list stay on. Both paths
        // return false.
        if (uiPanelList.Count != 0)
        {
            foreach (UIInfo panel in uiPanelList)
                if (panel.obj != null && panel.obj.activeSelf)
                    panel.obj.SetActive(false);
        }
        else
        {
            return false;
        }

        return false;
    }

    public bool UIPopUp(string name, bool state)
    {
        return false;
    }

    /// <summary>
    /// ID로 고유 보여짐 여부를 설정한다
    /// </summary>
    public void UISetEnable(int id)
    {
        // id indexes uiPanelList directly, with no range check; the panel needs a CanvasGroup.
        uiPanelList[id].obj.SetActive(true);
        uiPanelList[id].obj.GetComponent<CanvasGroup>().alpha = 1;
    }
   
    /// <summary>
    /// ID로 고유 보여짐 여부를 설정한다
    /// </summary>
    public void UISetDisable(int id)
    {
        uiPanelList[id].obj.SetActive(false);
        uiPanelList[id].obj.GetComponent<CanvasGroup>().alpha = 0;
    }
    
    /// <summary>
    /// 오브젝트로 UI 보여짐 여부를 설정한다
    /// </summary>
    public bool UISetActive(GameObject obj, bool state)
    {
        if (uiPanelList.Count == 0)
        {
            return false;
        }
        
        int ix = 0;

        // 다른 ui가 켜지는 경우 현재 ui를 끈다.
        if (state) { UIAllDeactive(); }

        foreach (UIInfo panel in uiPanelList)
        {
            if (panel.obj == obj)
            {
                // ix follows the list position so the matched entry is toggled by index.
                if (state)
                {
                    uiPanelList[ix].obj.SetActive(true);
                    return true;
                }
                else
                {
                    uiPanelList[ix].obj.SetActive(false);
                    return true;
                }
            }

            ix++;
        }

        return false;
    }
    
    /// <summary>
    /// Accessing UISetActive Function And Sorting Number
    /// </summary>
    public bool UISetActive(int id, bool allDisable = false)
    {
        if (id >= uiPanelList.Count || id < 0) return false;

        if (allDisable)
        {
            UIAllDeactive();
        }

        uiPanelList[id].obj.SetActive(true);
        return true;
    }

    public bool UISetActive(string name, bool state)
    {
        if (uiPanelList.Count == 0)
        {
            return false;
        }

        // 다른 ui가 켜지는 경우 현재 ui를 끈다.
        if (state) { UIAllDeactive(); }

        // The name is a UI tag; its place in the tag list is the panel's id.
        uiPanelList[SingletonGeneric<UITagManager>.Instance.UITag.IndexOf(name)].obj.SetActive(state);
        return true;
    }
    

    public bool UISetFade(int id, bool isFade)
    {
        if (uiPanelList.Count == 0)
        {
            return false;
        }

        if (isFade)
        {
            uiPanelList[id].obj.SetActive(true);
            
            // Alpha is forced to 0 before fading in, so the fade always starts from hidden even
            // after being interrupted.
            uiPanelList[id].fadeEvent.SetCgAlpha(0f);
            uiPanelList[id].fadeEvent.FadeEvent(1.0f, fadeSpeed,0f, null);
        
        }
        else
        {
            uiPanelList[id].fadeEvent.SetCgAlpha(1f);
            uiPanelList[id].fadeEvent.FadeEvent(0f, fadeSpeed,0f, () =>
            {
                // The callback reads uiPanelList[id] when the fade ends, so the list should not
                // change during the fade.
                uiPanelList[id].obj.SetActive(false);
            });
        }
            

        return true;
    }

    public bool UISetFade(string name, bool isFade, bool prevSkipFade = false)
    {
        if (uiPanelList.Count == 0)
        {
            return false;
        }

        if (isFade)
        {
            // The previous panel is hidden, then the named one fades in.
            if (prevSkipFade)
                uiPanelList[PreviousUINumber].obj.SetActive(false);
            else
            {
                uiPanelList[PreviousUINumber].fadeEvent.SetCgAlpha(1f);
                uiPanelList[PreviousUINumber].fadeEvent.FadeEvent(0, fadeSpeed,0f, () =>
                {
                    // PreviousUINumber is read when the fade finishes, so calling SetPrevNum
                    // during the fade hides a different panel.
                    uiPanelList[PreviousUINumber].obj.SetActive(false);
                });
            }
            UISetFade(SingletonGeneric<UITagManager>.Instance.UITag.IndexOf(name), true);
        }

        return true;
    }

    public bool UISetAnimation(string animName, bool isDeactive = false)
    {
        if (isDeactive)
        {
            UIAllDeactive();
        }
        
        if (animationControl == null) return false;
        animationControl.Stop();
        animationControl.Play(animName);
        return true;
    }

    public void UISetAnimationCallback(string animName, bool isDeactive = false, Action callback=null)
    {
        if (isDeactive)
        {
            UIAllDeactive();
        }
        
        animationControl.Stop();
        // The callback waits for every clip on this Animation to stop, not just animName.
        animationControl.Play(animName, PlayMode.StopSameLayer);
        Timing.RunCoroutine(AnimWait(callback));
    }

    public IEnumerator<float> AnimWait(Action callback)
    {
        yield return Timing.WaitUntilDone(animationControl.WhilePlaying());
        callback?.Invoke();
    }
    
    public bool UISetAnimation(string uiName, string animName)
    {
        if (animationControl == null) return false;
        animationControl.Stop();
        animationControl.Play(animName, PlayMode.StopSameLayer);
        return true;
    }
    
    public bool UIPrevious(bool isFade = false)
    {
        // Back to the previous screen alone, faded in when asked.
        return UISetActive(PreviousUINumber, true) && (!isFade || UISetFade(PreviousUINumber, true));
    }

    public Transform GetUITransform(int id)
    {
        if (id >= uiPanelList.Count || id < 0) return null;
        
        return uiPanelList[id].obj.transform;
    }

    public void ShowPopup(string popText)
    {
        // Stopping first restarts the notice from the start when a second message arrives during
        // the first.
        popAnim.Stop();
        infoPopText.text = popText;
        popAnim.Play("skinpopOpen");
    }
    #endregion
}
