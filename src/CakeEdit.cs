/*
 * Drives selection and editing of buildings on the cake map. A MEC coroutine started from Awake
 * polls pointer input each frame while edit mode is off: a long press on a building-tagged
 * collider fills a gauge and then selects that building for skin editing, and in screen mode a tap
 * only points the camera at a building or pet. The shop and storage entry points instead turn edit
 * mode on, select a building and save its pose so a cancel can put it back. The CurrentSelectObj
 * setter owns the selection outline and the collider layer swap, and the IsEditMode setter picks
 * the closing path and fires the start and end relays.
 */
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using Sigtrap.Relays;
using UnityForge;

/// <summary>
/// Chooses which close animation CloseEditUI plays and whether turning edit mode off runs the
/// normal or the mission close path.
/// </summary>
public enum EditMode
{
    Normal,
    Shop,
    Storage,
    MissionCake
}

public sealed class CakeEdit : SingletonGeneric<CakeEdit>
{
    public GameObject selectOutLine;

    [Space]
    public string buildTagName = "Build";
    public string petTagName = "Pet";
    
    [Space]
    [SerializeField]
    private string obstacleTagName = "AreaObstacle";
    [SerializeField]
    private string buildAreaTagName = "BuildArea";
    
    
    public Image pressCheckUI;
    public CanvasGroup pressAlpha;

    #region EditMode Managment Variables
    
    /// <summary>
    /// Set when a long press first lands on a building and cleared on release, so it spans one
    /// whole press.
    /// </summary>
    public bool isDoPressCheck = false;
    /// <summary>
    /// Seconds the press has stayed on a building after the initial delay. It drives the gauge fill
    /// and is zeroed by ResetGauge.
    /// </summary>
    public float pressTime = 0f;
    
    [Space]
    [SerializeField]
    private bool isEditMode = false;

    [SerializeField] private bool isChoice = false;

    [SerializeField]
    private EditMode currentMode = EditMode.Normal;
    
    
    #endregion

    #region EditLayer Variables

    public LayerMask editLayer;
    public LayerMask editObjectMask;
    public LayerMask editAreaMask;
    public LayerMask editfactoryMask;
    [Space]
    [SerializeField]
    private Collider cameraEditPos;

    [Space]
    [GameObjectLayer]
    public int editLayerNum;
    
    #endregion

    #region Storage UI Variables

    [Space]
    public UIControlButton storageButton;
    
    #endregion

    #region Selected Build Variables

    [Space]
    [SerializeField]
    private BaseBuild currentSelectObj;
    private BaseBuild lastSelectObj;
    
    public GameObject currentAreaObj;
    
    #endregion

    #region For Editor Logic Variables

    [Space]
    public float genOffsetY = 1f;
    
    [Space]
    public bool isRotEnable;
    public Dir currentRotDir;

    #endregion

    #region Event Relay Channel

    public Relay StartEditMode = new Relay();
    public Relay EndEditMode = new Relay();
    
    public Relay ResetNavLink = new Relay();
    
    #endregion

    #region Gacha Member Variables
    [Space] public Sprite emptySprite;
    #endregion

    [Space] public LoopHorizontalScrollRect skinScroll;
    
    /// <summary>
    /// Pose saved by SelectTarget and put back by CancelEdit. A building chosen through SelectEvent
    /// never writes these fields.
    /// </summary>
    [Space]
    private Vector3 prevPos;
    private Quaternion prevRot;

    /// <summary>
    /// Buffer for ObstacleCheck's box cast, so at most five hits are seen per check.
    /// </summary>
    private RaycastHit[] obstacleHits = new RaycastHit[5];

    [Space]
    public float offsetY = 10f;

    public float offsetZ = 10f;
    private bool isControlMove = false;

    [Space]
    public float rotSpeed = 10f;
    private bool isClick = false;

    private RaycastHit[] hitCheck = new RaycastHit[1];
    private int obstacleHitCount;
    private bool _isMove = true;
    private RaycastHit obstacleHit;

    private bool isEnableLevelUp = false;

    private CreateItemNode currentTarget;

    private List<ItemRemover> removeItemList = new List<ItemRemover>();
    
    private int prevType = 0;
    private int prevUID = 0;

    private Sprite prevSprite;

    private CreateStack lastCreate;
    public Stack<CreateStack> createStack = new Stack<CreateStack>();
    private int rayCount = 0;

    [HideInInspector]
    public bool isOnBuildUI = false;

    /// <summary>
    /// Half extents for the obstacle box cast. ObstacleCheck overwrites the value on each call, so
    /// the serialized value only matters before the first check.
    /// </summary>
    [SerializeField]
    private Vector3 boxSize = Vector3.one;

    [SerializeField]
    private Vector3 boxOffset = Vector3.zero;

    /// <summary>
    /// Layer of the selected collider before the selection moved it to editLayerNum. The setter
    /// writes it back when the selection is cleared.
    /// </summary>
    [GameObjectLayer]
    [SerializeField]
    private int prevLayerNum = 0;

    // Skin Load가 필요한 Build 선택 시 On
    private bool isEditSkinMode = false;

    #region Animation Names

    private const string openControlAnim = "OpenControlMenu";
    private const string openShopControlAnim = "OpenControlShop";
    private const string openStorageControlAnim = "OpenControlStorage";
    private const string openMissionControlAnim = "OpenControlMission";
    private const string normalOpenAnim = "OpenEditMenuC";
    private const string selectBuildAnim = "BuildClick";
    private const string closeBuildAnim = "BuildDisable";
    private const string ShopCloseAnim = "CloseEditMenuShop";
    private const string StorageCloseAnim = "CloseEditMenuStorage";
    private const string closeEditMenu = "CloseEditMenu";
    private const string MissionCancelAnim = "CloseStorageMission";
    private const string closeMissionEditMenu = "CloseEditMenuMission";

    #endregion

    #region Properties

    public bool IsEditMode
    {
        get { return isEditMode; }
        // Turning the mode on only notifies listeners. Turning it off also stops control movement
        // and picks a close path. The mission path runs if the mode is MissionCake or a mission
        // cake is active. The normal close runs in any other mode except Shop and Storage, which
        // run neither here and rely on CloseEditUI. EndEditMode is then dispatched in every case.
        set
        {
            isEditMode = value;
            if (IsEditMode)
            {
                if (StartEditMode.listenerCount != 0)
                    StartEditMode.Dispatch();
                return;
            }

            isControlMove = false;
            if (CurrentMode == EditMode.MissionCake || GameManager.Instance.CurrentMissionCake != null)
            {
                SingletonGeneric<UIManager>.Instance.UISetAnimation(closeMissionEditMenu, false);
                CloseEditMission();
            }
            else if (CurrentMode != EditMode.Storage && CurrentMode != EditMode.Shop)
            {
                SingletonGeneric<UIManager>.Instance.UISetAnimation(closeEditMenu, false);
                CloseEdit();
            }

            if (EndEditMode.listenerCount != 0)
                EndEditMode.Dispatch();
        }
    }

    public EditMode CurrentMode
    {
        get { return currentMode; }
        set { currentMode = value; }
    }

    public BaseBuild CurrentSelectObj
    {
        get { return currentSelectObj; }
        // The old collider's layer is restored only when the selection goes to null. Assigning a
        // new building saves that building's current layer into prevLayerNum before moving it to
        // the edit layer.
        set
        {
            if (value == null && currentSelectObj != null)
            {
                if (currentSelectObj.col != null)
                    currentSelectObj.col.gameObject.layer = prevLayerNum;

                selectOutLine.transform.SetParent(null);
                selectOutLine.SetActive(false);
            }

            currentSelectObj = value;

            if (currentSelectObj != null)
            {
                // The outline is parented to the building and nudged 0.1 along local z so it
                // follows the building and sits just off its surface.
                selectOutLine.transform.SetParent(currentSelectObj.gameObject.transform);
                selectOutLine.SetActive(true);
                selectOutLine.transform.localPosition = new Vector3(0f, 0f, 0.1f);
                selectOutLine.transform.localRotation = Quaternion.identity;

                LastSelectObj = currentSelectObj;

                // Some buildings build their collider lazily, so SetCol is tried before the layer
                // swap. If it still yields no collider, the layer is left untouched.
                if (currentSelectObj.col == null)
                    currentSelectObj.SetCol();

                if (currentSelectObj.col != null)
                {
                    prevLayerNum = currentSelectObj.col.gameObject.layer;
                    currentSelectObj.col.gameObject.layer = editLayerNum;
                }
            }
        }
    }

    public Collider CameraEditPos
    {
        get { return cameraEditPos; }
        set { cameraEditPos = value; }
    }

    public BaseBuild LastSelectObj
    {
        get { return lastSelectObj; }
        set { lastSelectObj = value; }
    }

    public List<ItemRemover> RemoveItemList
    {
        get { return removeItemList; }
        private set { removeItemList = value; }
    }

    public CreateItemNode CurrentTarget
    {
        get { return currentTarget; }
        set { currentTarget = value; }
    }

    public bool IsChoice
    {
        get { return isChoice; }
        set { isChoice = value; }
    }

    public bool IsEditSkinMode
    {
        get { return isEditSkinMode; }
        set { isEditSkinMode = value; }
    }

    #endregion

    #region Edit Mode Callbacks

    private void Awake()
    {
        CakeEdit.Instance = this;
        isEditMode = false;
        
        // InitCakeEdit waits one frame and then starts LoopUpdate tagged with this gameObject. The
        // tag is what lets OnDestroy stop it through KillCoroutines.
        Timing.RunCoroutine(InitCakeEdit());
    }

    private IEnumerator<float> InitCakeEdit()
    {
        yield return float.NegativeInfinity;
        
        Timing.RunCoroutine(LoopUpdate(), gameObject);
        
        yield return 0f;
    }
    
    protected override void OnDestroy()
    {
        Timing.KillCoroutines(gameObject);
        base.OnDestroy();
    }
    
    private void OpenEditMode()
    {
        if (CurrentSelectObj != null || isOnBuildUI)
            return;

        IsEditMode = true;
        
    }

    private void OpenEditModeMission()
    {
        if (CurrentSelectObj != null)
            return;
        CurrentMode = EditMode.MissionCake;
        IsEditMode = true;
    }

    private void CancelEditMode()
    {
        IsEditMode = false;
    }

    private void ConfirmEditButtonEvent()
    {
        if (!isEditMode)
            return;
        
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_COMPLETE);

        CloseEditUI();
        ConfirmEdit();
    }

    /// <summary>
    /// Does nothing while a UI animation is playing. Otherwise it moves the building back to the
    /// pose SelectTarget saved, re-enables its collider and clears the selection, which also
    /// restores its layer.
    /// </summary>
    private void CancelEdit()
    {
        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.IsOpenUIAnim)
                return;
        }
        
        if (CurrentSelectObj != null)
        {
            CurrentSelectObj.transform.position = prevPos;
            CurrentSelectObj.transform.rotation = prevRot;
            CurrentSelectObj.EnableCollider();
            CurrentSelectObj = null;
        }
    }

    /// <summary>
    /// Keeps the building wherever it now stands and only re-enables its collider and releases the
    /// selection.
    /// </summary>
    private void ConfirmEdit()
    {
        if (CurrentSelectObj != null)
        {
            CurrentSelectObj.EnableCollider();
            CurrentSelectObj = null;
        }
    }
    
    
    /// <summary>
    /// UI 버튼 취소에 대한 Event
    /// </summary>
    public void CancelEditButtonEvent()
    {
        if (GameManager.Instance.IsOpenUIAnim)
            return;
        
        SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.EFFECT_BUTTON_CLOSE);
        
        CloseEditUI();
        // A building picked for its skins was not moved and has no saved place to go back to.
        if (!IsEditSkinMode)
            CancelEdit();
    }
    
    public void SetEditMode()
    {
        if (GameManager.Instance.IsOpenUIAnim)
            return;
        
        IsEditMode = true;
    }
    

    /// <summary>
    /// Clearing the selection through the property also detaches the outline and restores the
    /// collider layer before camera scrolling is released.
    /// </summary>
    public void CloseEdit()
    {
        isControlMove = false;
        if (CurrentSelectObj != null)
        {
            CurrentSelectObj = null;
        }

        CameraHandler.Instance.IsStopCameraScroll = false;
    }

    public void CloseEditMission()
    {
        isControlMove = false;
        if (CurrentSelectObj != null)
        {
            CurrentSelectObj = null;
        }

        CameraHandler.Instance.IsStopCameraScroll = false;
    }

    /// <summary>
    /// Open EditMenu in Shop Button
    /// </summary>
    /// <param name="selectName"></param>
    /// <param name="selectObj"></param>
    public void ControlModeEditShop(string selectName, BaseBuild selectObj)
    {
        // Edit mode is turned on before selecting, so the StartEditMode listeners run with no
        // building chosen yet. SelectTarget then saves the pose and plays the shop control
        // animation.
        IsEditMode = true;
        CurrentSelectObj = selectObj;
        GameManager.Instance.IsOnMenu = false;

        SelectTarget(openShopControlAnim);
    }

    /// <summary>
    /// Open EditMenu in Storage Button
    /// </summary>
    /// <param name="selectName"></param>
    /// <param name="selectObj"></param>
    public void ControlModeEditStorage(string selectName, BaseBuild selectObj, StorageItemType type)
    {
        IsEditMode = true;
        CurrentSelectObj = selectObj;
        GameManager.Instance.IsOnMenu = false;

        // Only the Cake and Mission types reach SelectTarget. Any other type leaves the building
        // selected with no saved pose and no control animation.
        switch (type)
        {
            case StorageItemType.Cake:
                SelectTarget(openStorageControlAnim);
                break;

            case StorageItemType.Mission:
                SelectTarget(openMissionControlAnim);
                break;
        }
    }

    private void CloseEditUI()
    {
        // Shop and Storage turn IsOnMenu back on, undoing the false set when those edit menus
        // opened. MissionCake plays the same animation as Normal.
        switch (CurrentMode)
        {
            case EditMode.Normal:
                SingletonGeneric<UIManager>.Instance.UISetAnimation(normalOpenAnim, false);
                break;

            case EditMode.Shop:
                GameManager.Instance.IsOnMenu = true;
                SingletonGeneric<UIManager>.Instance.UISetAnimation(ShopCloseAnim, false);
                break;

            case EditMode.Storage:
                SingletonGeneric<UIManager>.Instance.UISetAnimation(StorageCloseAnim, false);
                GameManager.Instance.IsOnMenu = true;
                break;
            case EditMode.MissionCake:
                SingletonGeneric<UIManager>.Instance.UISetAnimation(normalOpenAnim, false);
                break;
        }
    }

    private IEnumerator<float> StorageEvent()
    {
        CurrentSelectObj.Anim.Play(closeBuildAnim);

        // The animator and the GameObject are captured first because clearing the selection drops
        // the only reference to the building. The object is destroyed only after the close
        // animation finishes.
        var anim = CurrentSelectObj.Anim;
        var removeObj = CurrentSelectObj.gameObject;
        CurrentSelectObj = null;

        yield return Timing.WaitUntilDone(anim.WhilePlaying());
        
        Destroy(removeObj);
        
        yield return 0f;
    }
    
    #endregion
    
    #region Calculate Methods
    
    /// <summary>
    /// Select Cake and Set EditMode
    /// </summary>
    /// <param name="animName"></param>
    private void SelectTarget(string animName)
    {
        if (CurrentSelectObj != null)
        {
            // The camera moves to the building over 0.35 seconds, and isControlMove turns on only
            // in the callback once it arrives.
            CameraHandler.Instance.CameraViewCallback(CurrentSelectObj.transform.position, 0.35f, resetPos:false,
                callback: () => { isControlMove = true; });

            var prevPos = CurrentSelectObj.transform.position;
            var prevRot = CurrentSelectObj.transform.rotation;

            this.prevPos = prevPos;
            this.prevRot = prevRot;
            SingletonGeneric<UIManager>.Instance.UISetAnimation(animName, false);
            ObstacleCheck();
        }
    }
    
    /// <summary>
    /// The box matches half the collider object's local scale. For example, a scale of (4, 2, 6)
    /// gives half extents of (2, 1, 3). The cast sweeps down from the collider's position along the
    /// building's rotation.
    /// </summary>
    private void ObstacleCheck()
    {
        if (CurrentSelectObj == null)
            return;

        var scale = CurrentSelectObj.col.gameObject.transform.localScale;
        boxSize.x = scale.x / 2f;
        boxSize.y = scale.y / 2f;
        boxSize.z = scale.z / 2f;
        obstacleHitCount = Physics.BoxCastNonAlloc(CurrentSelectObj.col.gameObject.transform.position, boxSize, Vector3.down, obstacleHits,
        CurrentSelectObj.transform.rotation, float.MaxValue, editObjectMask);
        // _isMove starts false and becomes true only if each hit found is the building's own
        // collider. The loop stops at the first hit on anything else, and zero hits leave it
        // false.
        _isMove = false;
        for ( int i = 0; i < obstacleHitCount; i++ )
        {
            if ( obstacleHits[i].transform.transform != CurrentSelectObj.col.transform )
            {
                _isMove = false;
                return;
            }
            else
            {
                _isMove = true;
            }
        }
    }
    
    /// <summary>
    /// Build Object Select Condition
    /// </summary>
    /// <returns></returns>
    private bool SelectCondition()
    {
        // Selection is refused while a menu, a selection, camera movement or zoom, a UI animation
        // or skin editing is active.
        if (GameManager.Instance.IsOnMenu
            || CurrentSelectObj != null
            || CameraHandler.Instance.targetMove 
            || CameraHandler.Instance.isDoZoom
            || GameManager.Instance.IsOpenUIAnim
            || IsEditSkinMode)
        {
            return false;
        }

        // For Mobile Device
        if (Input.touchSupported && CameraHandler.Instance.LookAtrotateMode)
        {
            // In touch rotate mode, a second finger or a moving first touch means the user is
            // steering the camera, not selecting.
            var touch = Input.GetTouch(0);
            if (Input.touchCount >= 2 || touch.phase == TouchPhase.Moved)
            {
                return false;
            }
        }
        else
        {
            // no control mode on UI Button is Clicked!
            if (CommonRay.IsPointerOverUIObject() == true)
            {
                return false;
            }
        }

        return true;
    }
    
    
    
    /// <summary>
    /// Object로 클릭시 Raycast하여 결과 Callback
    /// </summary>
    /// <returns></returns>
    private IEnumerator<float> LoopUpdate()
    {
        // The loop yields each frame and only handles input while edit mode is off and a
        // GameManager exists. When isScreenMode is false it uses a hold-to-select flow, and
        // otherwise a tap-on-release flow that only aims the camera.
        yield return float.NegativeInfinity;
        float selectTime = 0.35f;
        BaseBuild targetBuild = null;
        float selectDelay = 0f;
        while (true)
        {
            if ( !IsEditMode && GameManager.Instance != null )
            {
                if ( !GameManager.Instance.isScreenMode )
                {
                    if ( Input.GetMouseButtonDown(0) )
                    {
                        selectDelay = 0f;
                        targetBuild = null;
                        if (Physics.Raycast (GameManager.Instance.mainCamera.ScreenPointToRay (Input.mousePosition), out var hit, float.MaxValue, editfactoryMask))
                        {
                            if (hit.collider.CompareTag(GameManager.Instance.gemTag)
                                || hit.collider.CompareTag(GameManager.Instance.heartTag))
                            {
                                // The item tutorial popup is shown once per device, and the
                                // PlayerPrefs flag stops it from appearing again.
                                if (PlayerPrefs.GetInt("ItemTutorial", 0) == 0)
                                {
                                    SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.HeartLevelUp);
                                    GameManager.Instance.tutorialPop.gameObject.SetActive(true);
                                    GameManager.Instance.tutorialPop.FadeEvent(1f, 0.35f);
                                    PlayerPrefs.SetInt("ItemTutorial", 1);
                                }
                            }
                        }
                        // After a press, the loop yields here and then again at the loop's end, so
                        // the hold branch starts no sooner than the frame after the press.
                        yield return float.NegativeInfinity;
                    }
                    else if ( Input.GetMouseButton(0) )
                    {
                        // The operators group as (game started, not scrolling and no UI animation)
                        // or tutorial, so the tutorial bypasses the other three checks.
                        if (GameManager.Instance.IsGameStart
                            && !CameraHandler.Instance.isDoScrolling
                            && !GameManager.Instance.IsOpenUIAnim
                            || GameManager.Instance.isTutorial)
                        {
                            selectDelay += Time.deltaTime;
                            if ( SelectCondition () || GameManager.Instance.isTutorial)
                            {
                                // The first 0.15 seconds of a hold raycast nothing, which keeps
                                // short taps and drag starts from beginning the gauge.
                                if ( selectDelay > 0.15f )
                                {
                                    if ( Physics.Raycast (GameManager.Instance.mainCamera.ScreenPointToRay (Input.mousePosition), out var hit, float.MaxValue, editfactoryMask ))
                                    {
                                        if ( hit.transform.gameObject == null || Input.touchCount > 1 )
                                        {
                                            yield return 0f;
                                            continue;
                                        }
                                
                                        if ( hit.collider.CompareTag (buildTagName) )
                                        {
                                            if ( targetBuild == null )
                                            {
                                                // The tagged collider is expected three levels below
                                                // the BaseBuild object. The target is locked on the
                                                // first hit and kept until release, even if the
                                                // pointer drifts to another building.
                                                targetBuild = hit.transform.parent.parent.parent.gameObject.GetComponent<BaseBuild>();
                                                isDoPressCheck = true;
                                            }
                                            pressTime += Time.deltaTime;
                                            if ( targetBuild != null )
                                            {
                                                // Fill is pressTime divided by 0.35. For example,
                                                // 0.175 seconds gives a half-filled gauge, and
                                                // selection fires once 0.35 is reached, which is
                                                // about half a second of total hold after the delay.
                                                pressCheckUI.fillAmount = Mathf.Lerp (0f, 1f, pressTime / selectTime);
                                                pressAlpha.alpha = 1f;
                                        
                                                if (pressTime >= selectTime )
                                                {
                                                    ResetGauge();
                                                    SelectEvent(targetBuild);
                                                }
                                            }
                                        }
                                        else if ( hit.collider.CompareTag (petTagName) && !GameManager.Instance.isTutorial )
                                        {
                                            NavCharacter selectChar = hit.transform.gameObject.GetComponentInParent<NavCharacter>();
                                            if ( selectChar != null )
                                            {
                                                selectChar.LookAtSelect();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A miss empties the gauge but keeps targetBuild, so
                                        // returning to a building restarts the count for the
                                        // building first locked.
                                        ResetGauge();
                                    }
                                }
                            }
                        }
                    }
                    else if ( Input.GetMouseButtonUp(0) )
                    {
                        // Release clears every piece of press state, so the next press starts from
                        // zero delay and no target.
                        selectDelay = 0f;
                        ResetGauge();
                        isDoPressCheck = false;
                        targetBuild = null;
                    }
                }
                else
                {
                    if ( Input.GetMouseButtonUp(0) )
                    {
                        // The tap counts only if the camera was not scrolling and SelectCondition
                        // passes at the moment of release.
                        if (!CameraHandler.Instance.isDoScrolling && SelectCondition())
                        {
                            if ( Physics.Raycast (GameManager.Instance.mainCamera.ScreenPointToRay (Input.mousePosition), out var hit, float.MaxValue, editfactoryMask )
                                && hit.transform.gameObject != null
                                && Input.touchCount <= 1 )
                            {
                                if ( hit.collider.CompareTag (buildTagName))
                                {
                                    targetBuild = hit.transform.parent.parent.parent.gameObject.GetComponent<BaseBuild>();
                                    if ( targetBuild != null )
                                    {
                                        // In screen mode a building is not selected for editing;
                                        // the camera is only pointed at it.
                                        CameraHandler.Instance.lookAtTarget = targetBuild.transform;
                                    }
                                }
                                else if ( hit.collider.CompareTag (petTagName))
                                {
                                    NavCharacter selectChar = hit.transform.gameObject.GetComponentInParent<NavCharacter>();
                                    if ( selectChar != null )
                                    {
                                        SelectCharEvent(selectChar);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            yield return 0f;
        }
    }

    /// <summary>
    /// Empties and hides the press gauge and zeroes the hold time. It leaves targetBuild and
    /// isDoPressCheck unchanged.
    /// </summary>
    private void ResetGauge()
    {
        pressTime = 0;
        pressAlpha.alpha = 0;
        pressCheckUI.fillAmount = 0;
    }

    private static void SelectCharEvent(NavCharacter selectChar)
    {

        // A moving touch counts as a drag and is ignored. The camera target changes only in rotate
        // mode, preferring the character's collider transform when one exists.
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
                return;
        }
        
        
        if (CameraHandler.Instance.LookAtrotateMode)
        {
            if (selectChar.charCol != null)
            {
                CameraHandler.Instance.lookAtTarget = selectChar.charCol.transform;
            }
            else
            {
                CameraHandler.Instance.lookAtTarget = selectChar.transform;
            }
        }
    }

    private void SelectEvent(BaseBuild selectBuild)
    {
        // A second finger at the moment of selection cancels it so that a pinch cannot pick a
        // building.
        if (Input.touchCount >= 2)
            return;
        CurrentSelectObj = selectBuild;

        // Skin mode makes SelectCondition refuse new selections and makes the cancel button skip
        // CancelEdit.
        IsEditSkinMode = true;
        // Stopping first restarts the click animation even if it is already playing.
        selectBuild.anim.Stop();
        selectBuild.anim.Play(selectBuildAnim);

        CameraHandler.Instance.CameraViewCallback(selectBuild.transform.position, 0.3f, resetPos:false);

        GameManager.Instance.IsOnMenu = true;
        GameManager.Instance.skinUI.GenSkinUIObj(selectBuild.CreateType, selectBuild.BuildSkinCategory);

        // Outside view mode, an open base menu is just flagged closed and the fast skin menu
        // opens. In view mode, the base menu's close animation plays first and the skin menu opens
        // in its callback.
        if (!GameManager.Instance.IsUseViewMode)
        {
            if (GameManager.Instance.IsOpenBaseMenu)
            {
                GameManager.Instance.IsOpenBaseMenu = false;
                SingletonGeneric<UIManager>.Instance.UISetAnimation("OpenSkinMenuFast", false);
            }
            else
            {
                SingletonGeneric<UIManager>.Instance.UISetAnimation("OpenSkinMenu", false);
            }
        }
        else
        {
            if (GameManager.Instance.IsOpenBaseMenu)
            {
                SingletonGeneric<UIManager>.Instance.UISetAnimationCallback("CloseBaseMenu", false, callback: () =>
                {
                    GameManager.Instance.IsOpenBaseMenu = false;
                    SingletonGeneric<UIManager>.Instance.UISetAnimation("OpenSkinMenu", false);
                });
            }
            else
            {
                SingletonGeneric<UIManager>.Instance.UISetAnimation("OpenSkinMenu", false);
            }
        }
    }
    #endregion
}
