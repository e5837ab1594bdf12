/*
 * Drives the main camera from one MEC coroutine started in Start that runs every frame: it applies
 * pinch zoom, then either orbits around lookAtTarget or pans from mouse or touch drags. Panning
 * moves the movePos transform, clamped to the LimitPosList entry at currentPos, and the loop eases
 * the camera toward it with SmoothDamp. Zoom works the same way through TargetZoom, which the loop
 * lerps the orthographic size toward unless SmoothZoom is running. Flags such as isDoScrolling,
 * isDoZoom, pauseScroll and targetMove are shared by the loop, the input handlers and the view
 * coroutine so pan, zoom and scripted moves do not act at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using MEC;
using System;
using UnityEngine.SceneManagement;

public class CameraHandler : SingletonGeneric<CameraHandler>
{
    [Header("Settings")]
    public float PanSpeed = 20f;
    public float smoothDamp = 0.2f;
    /// <summary>
    /// SmoothDamp state passed by ref in both lookRot and the pan follow, so speed carries across a
    /// switch between the two modes.
    /// </summary>
    [SerializeField] private Vector3 velocity = Vector3.zero;
    /// <summary>
    /// Added to the target X in CameraViewEffect while in mission cake edit mode; normalCakeXOffset
    /// is used otherwise.
    /// </summary>
    public float missionCakeXOffset = 1.65f;
    public float normalCakeXOffset = 1f;

    /// <summary>
    /// Each entry holds BoundsX and BoundsY as [min, max] pairs; PanCamera clamps to the entry at
    /// currentPos.
    /// </summary>
    public List<CameraLimitInfo> LimitPosList = new List<CameraLimitInfo>();

    private Vector3 panCameraOffset = Vector3.zero;
    private Vector3 moveCamPos = Vector3.zero;

    [SerializeField] Vector3 defaultRot = Vector3.zero;
    /// <summary>
    /// Captured lazily from the current rotation on the first read while it is zero, so a
    /// serialized zero is treated as unset.
    /// </summary>
    public Vector3 DefaultRot
    {
        get
        {
            if (defaultRot == Vector3.zero)
            {
                defaultRot = transform.rotation.eulerAngles;
            }
            return defaultRot;
        }
        set { defaultRot = value; }
    }

    [HeaderAttribute("Zoom Option")]
    public float minZoomScale = 2f;
    public float maxZoomScale = 7.5f;

    public float orthoZoomSpeed = 0.1f;
    /// <summary>
    /// Cleared while CameraViewEffect runs so pinch input is ignored during a scripted move.
    /// </summary>
    public bool isOnZoom = true;

    [HeaderAttribute("LookAtOption")]
    public Transform lookAtTarget;
    [SerializeField]
    private bool lookAtrotateMode;

    /// <summary>
    /// When true and lookAtTarget is set, the update loop calls lookRot instead of panning.
    /// </summary>
    public bool LookAtrotateMode { get => lookAtrotateMode; private set => lookAtrotateMode = value; }
    /// <summary>
    /// Used as Quaternion.Euler(yDeg, xDeg, 0), so xDeg is rotation about Y and yDeg about X, both
    /// in degrees.
    /// </summary>
    public float xDeg = 30f;
    public float yDeg = 3f;
    public float xSpeed = 200.0f;
    public float ySpeed = 200.0f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public int xMinLimit = 0;
    public int xMaxLimit = 0;
    int panFingerId;

    public Vector3 Velocity { get => velocity; set => velocity = value; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Edge strips are one eighth of the screen, using integer division: a 1920 px wide screen
        // gives 240 px.
        screenOffsetX = Screen.width / 8;
        screenOffsetY = Screen.height / 8;
        // Starting TargetZoom at the current size keeps the loop's zoom lerp from jumping on its
        // first frame.
        TargetZoom = GameManager.Instance.mainCamera.orthographicSize;
        // Binding the loop to this gameObject lets OnDestroy stop it with KillCoroutines.
        Timing.RunCoroutine(cameraUpdate(), Segment.Update, this.gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Timing.KillCoroutines(this.gameObject);
    }

    /// <summary>
    /// Writes entry 1 while a mission cake is active and entry 0 otherwise; panning clamps to
    /// currentPos, so the new bounds apply only when currentPos points at that entry.
    /// </summary>
    public void SetLockX(float min, float max)
    {
        if (GameManager.Instance.CurrentMissionCake != null)
        {
            LimitPosList[1].BoundsX[0] = min;
            LimitPosList[1].BoundsX[1] = max;
            return;
        }
        LimitPosList[0].BoundsX[0] = min;
        LimitPosList[0].BoundsX[1] = max;
    }

    public void SetLockY(float min, float max)
    {
        if (GameManager.Instance.CurrentMissionCake != null)
        {
            LimitPosList[1].BoundsY[0] = min;
            LimitPosList[1].BoundsY[1] = max;
            return;
        }
        LimitPosList[0].BoundsY[0] = min;
        LimitPosList[0].BoundsY[1] = max;
    }
    /// <summary>
    /// With a mission cake, stores the cake model's world rotation for StopLookAt to restore;
    /// otherwise resets the camera to DefaultRot.
    /// </summary>
    public void EnableLookAt()
    {
        LookAtrotateMode = true;
        if (GameManager.Instance.CurrentMissionCake != null)
        {
            prevTargetRot = GameManager.Instance.CurrentMissionCake.cakeModel.model.transform.rotation.eulerAngles;
            return;
        }
        TargetRotInit();
    }

    /// <summary>
    /// With a mission cake, retargets to the model's first child, restores its rotation and places
    /// the camera at missionCakeCameraPos; otherwise targets the player.
    /// </summary>
    public void StopLookAt()
    {
        if (GameManager.Instance.CurrentMissionCake != null)
        {
            LookAtrotateMode = false;
            lookAtTarget = GameManager.Instance.CurrentMissionCake.cakeModel.model.transform.GetChild(0).transform;
            // Restores the world rotation saved in EnableLookAt.
            GameManager.Instance.CurrentMissionCake.cakeModel.model.transform.rotation = Quaternion.Euler(prevTargetRot);
            TargetRotInit();
            transform.position = GameManager.Instance.missionCakeCameraPos;
            return;
        }
        LookAtrotateMode = false;
        // Syncing movePos to the camera stops the pan follow from pulling it back to where panning
        // last left it.
        movePos.position = transform.position;
        TargetRotInit();
        lookAtTarget = GameManager.Instance.playerChar.gameObject.transform;
    }

    public Transform movePos;
    /// <summary>
    /// Tagged "View" and bound to this gameObject; the returned handle lets the caller wait for or
    /// kill the move.
    /// </summary>
    public CoroutineHandle CameraViewCallback(Vector3 pos, float time = 0.3f, bool resetPos = false,
        float zoom = 3f, float delay = 0, Action callback = null)
    {
        return Timing.RunCoroutine(CameraViewEffect(pos, time, resetPos, zoom, delay, callback), this.gameObject, "View");
    }

    public IEnumerator<float> CameraViewEffect(Vector3 pos, float time, bool resetPos
        , float zoom, float delay, Action callback = null)
    {
        if (GameManager.Instance.CurrentMissionCake == null)
            StopLookAt();
        float timeCheck = 0f;
        // targetMove blocks drag panning in PanCamera until the move and its callback finish.
        targetMove = true;
        isOnZoom = false;
        float beforeZoom = TargetZoom;
        Vector3 beforePos = movePos.position;
        // Backs off 10 units against the camera's forward (20 and the current height in mission
        // mode). Example: pos (2,1,0), forward (0,0,1), normal mode gives (2,1,-10), then X + 1
        // gives (3,1,-10).
        Vector3 targetPos = pos + (movePos.transform.forward * -10f);
        if (CakeEdit.Instance.CurrentMode == EditMode.MissionCake)
        {
            targetPos = pos + (movePos.transform.forward * -20f);
            targetPos.x = targetPos.x + missionCakeXOffset ;
            targetPos.y = transform.position.y;
        }
        else
        {
            targetPos.x = targetPos.x + normalCakeXOffset ;
        }
        // Pausing scroll stops HandleMouse and the loop's SmoothDamp follow, so the Lerp below
        // alone sets the position.
        pauseScroll = true;
        movePos.position = targetPos;
        SmoothZoomChangeOrth(zoom, time);

        Vector3 oldPos = transform.position;
        // Runs 0.1 s past time so t passes 1; Vector3.Lerp clamps t, so the last frames land
        // exactly on movePos.
        while (timeCheck < time + 0.1f)
        {
            timeCheck += Time.smoothDeltaTime;
            transform.position = Vector3.Lerp(oldPos, movePos.position, timeCheck / time);
            yield return 0f;
        }

        yield return Timing.WaitForSeconds(delay);

        // Restores movePos and TargetZoom; the camera eases back through the update loop once
        // pauseScroll clears.
        if (resetPos)
        {
            movePos.position = beforePos;
            TargetZoom = beforeZoom;
        }

        isOnZoom = true;
        yield return Timing.WaitForSeconds(0.1f);
        // Resetting lastPanPosition keeps the first pan after unpausing from measuring its delta
        // from a stale point.
        lastPanPosition = Input.mousePosition;
        pauseScroll = false;
        // The callback runs after scrolling resumes but while targetMove still blocks drag
        // panning.
        callback?.Invoke();
        targetMove = false;
        yield return 0f;
    }

    public void SmoothZoomChangeOrth(float targetZoom, float time)
    {
        Timing.RunCoroutine(SmoothZoom(targetZoom, time));
    }

    /// <summary>
    /// Setting both positions skips easing, since the follow target already equals the camera
    /// position.
    /// </summary>
    public void SetPos(Vector3 position)
    {
        movePos.position = position;
        transform.position = movePos.position;
    }

    /// <summary>
    /// Setting TargetZoom too keeps the loop's zoom lerp from pulling the size back.
    /// </summary>
    public void SetOrtSize(float value)
    {
        GameManager.Instance.mainCamera.orthographicSize = value;
        TargetZoom = value;
    }

    /// <summary>
    /// Index into LimitPosList for the pan clamp.
    /// </summary>
    public int currentPos;
    /// <summary>
    /// Set once a drag passes 5 px; it blocks pinch zoom and the pointer-over-UI check, and clears
    /// one frame after release through scrollDelay.
    /// </summary>
    public bool isDoScrolling;
    public bool IsStopCameraScroll;
    public bool pauseCamera;
    public bool pauseScroll;
    public bool moveState;

    /// <summary>
    /// Working position for edge scrolling, kept between frames.
    /// </summary>
    [SerializeField] private Vector3 pos;

    //For Pan
    [HideInInspector] public Vector3 lastPanPosition;

    private float screenOffsetX;
    private float screenOffsetY;

    [HideInInspector] public bool targetMove;

    private void PanCamera(Vector3 newPanPosition)
    {
        // While panning is blocked, only edge scrolling runs, and only in edit mode with an object
        // selected. Example: PanSpeed 20 at 0.016 s per frame moves 0.32 units per frame.
        if (GameManager.Instance.IsOnMenu || targetMove || IsStopCameraScroll)
        {
            if (CakeEdit.Instance.IsEditMode && CakeEdit.Instance.CurrentSelectObj != null && !targetMove)
            {
                if (Input.mousePosition.x > Screen.width - screenOffsetX)
                {
                    pos.x += PanSpeed * Time.deltaTime;
                }
                if (Input.mousePosition.x < 0f + screenOffsetX)
                {
                    pos.x -= PanSpeed * Time.deltaTime;
                }
                if (Input.mousePosition.y > Screen.height - screenOffsetY)
                {
                    pos.y += PanSpeed * Time.deltaTime;
                }
                if (Input.mousePosition.y < 0f + screenOffsetY)
                {
                    pos.y -= PanSpeed * Time.deltaTime;
                }
                // movePos takes the unclamped value; the clamp updates pos, so it takes effect on
                // the next frame's assignment.
                movePos.position = pos;

                pos.x = Mathf.Clamp(movePos.position.x, LimitPosList[currentPos].BoundsX[0], LimitPosList[currentPos].BoundsX[1]);
                pos.y = Mathf.Clamp(movePos.position.y, LimitPosList[currentPos].BoundsY[0], LimitPosList[currentPos].BoundsY[1]);
                pos.z = movePos.position.z;
            }
            return;
        }

        if (Input.touchSupported)
        {
            if (Input.touchCount != 0 && Input.touchCount < 2)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Overwrites the PanSpeed field, which edge scrolling also uses. Example: size
                    // 3.75 with max 7.5 gives 1.75 × 0.5 = 0.875, clamped to [0.35, 1.75].
                    PanSpeed = Mathf.Clamp((1.75f * (GameManager.Instance.mainCamera.orthographicSize / maxZoomScale)), 0.35f, 1.75f);
                    moveCamPos.x = -Input.GetTouch(0).deltaPosition.x * this.PanSpeed;
                    moveCamPos.y = -Input.GetTouch(0).deltaPosition.y * this.PanSpeed;
                    moveCamPos.z = 0;
                    movePos.Translate(moveCamPos * Time.smoothDeltaTime, Space.World);
                }
            }
        }
        else
        {
            // last minus new makes content follow the cursor. Example on a full-screen 1920 px
            // camera: a 192 px drag left gives +0.1, × (3.75/7.5) = 0.05, × PanSpeed 20 = 1 unit
            // right.
            panCameraOffset = GameManager.Instance.mainCamera.ScreenToViewportPoint(lastPanPosition - newPanPosition) * (GameManager.Instance.mainCamera.orthographicSize / maxZoomScale);
            panCameraOffset.z = 0f;

            moveCamPos.x = panCameraOffset.x * PanSpeed;
            moveCamPos.y = panCameraOffset.y * PanSpeed;
            moveCamPos.z = 0f;

            movePos.Translate(moveCamPos, Space.World);
        }

        // The 5 px threshold separates a tap from a drag.
        if (!isDoScrolling && Vector3.Distance(lastPanPosition, newPanPosition) > 5f)
            isDoScrolling = true;

        pos = movePos.position;
        pos.z = movePos.position.z;
        pos.x = Mathf.Clamp(movePos.position.x, LimitPosList[currentPos].BoundsX[0], LimitPosList[currentPos].BoundsX[1]);
        pos.y = Mathf.Clamp(movePos.position.y, LimitPosList[currentPos].BoundsY[0], LimitPosList[currentPos].BoundsY[1]);

        movePos.position = pos;
        // Stored so the next frame's delta covers only this frame's movement.
        lastPanPosition = newPanPosition;
    }

    bool startDelay;
    /// <summary>
    /// Keeps isDoScrolling true through the release frame; startDelay keeps a second release from
    /// queueing another reset.
    /// </summary>
    IEnumerator<float> scrollDelay()
    {
        yield return Timing.WaitForOneFrame;
        startDelay = false;
        isDoScrolling = false;
    }

    public float TargetZoom;
    /// <summary>
    /// True while pinching; blocks HandleMouse and orbit drags.
    /// </summary>
    public bool isDoZoom;
    public bool isDisableZoom;
    /// <summary>
    /// True while SmoothZoom runs and for 0.1 s after, so the loop's lerp does not compete with it.
    /// </summary>
    bool isZoomUpdate;
    /// <summary>
    /// Lerps the orthographic size from its start value to targetZoom over timer seconds, then sets
    /// it exactly. TargetZoom is set first, so the loop holds that size afterwards.
    /// </summary>
    IEnumerator<float> SmoothZoom(float targetZoom, float timer)
    {
        float timeCheck = 0f;
        float oldSize = GameManager.Instance.mainCamera.orthographicSize;
        isZoomUpdate = true;
        TargetZoom = targetZoom;
        while (timeCheck < timer + 0.1f)
        {
            timeCheck += Time.smoothDeltaTime;
            GameManager.Instance.mainCamera.orthographicSize = Mathf.Lerp(oldSize, targetZoom, timeCheck / timer);
            yield return 0f;
        }
        GameManager.Instance.mainCamera.orthographicSize = targetZoom;
        yield return Timing.WaitForSeconds(0.1f);
        isZoomUpdate = false;
        yield return 0;
    }

    private Vector3 prevTargetRot;

    /// <summary>
    /// Reading DefaultRot fills defaultRot before its fields are copied: X becomes pitch (yDeg) and
    /// Y becomes yaw (xDeg).
    /// </summary>
    private void TargetRotInit()
    {
        this.transform.rotation = Quaternion.Euler(DefaultRot);
        yDeg = defaultRot.x;
        xDeg = defaultRot.y;
    }

    /// <summary>
    /// Orbits around lookAtTarget. Drags change the angles, which are clamped and turned into a
    /// rotation; the camera then eases toward a point one unit behind the target along that view
    /// direction.
    /// </summary>
    private void lookRot()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastPanPosition = Input.mousePosition;

        }
        else if (Input.GetMouseButton(0) && !isDoZoom && !GameManager.Instance.screenShotImage.IsOpenScreenShot)
        {
            if (Input.touchSupported)
            {
                if (Input.touchCount < 2)
                {
                    // Touch uses 15 × 0.02 = 0.3 degrees per pixel; mouse uses xSpeed × 0.02 = 4
                    // degrees per axis unit at the defaults.
                    xDeg += Input.touches[0].deltaPosition.x * 15 * 0.02f;
                    yDeg -= Input.touches[0].deltaPosition.y * 15 * 0.02f;
                }
                else
                    return;
            }
            else
            {
                xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            }

            if (!isDoScrolling && Vector3.Distance(lastPanPosition, Input.mousePosition) > 5f)
                isDoScrolling = true;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (startDelay)
                return;
            startDelay = true;
            Timing.RunCoroutine(scrollDelay());
        }

        yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
        xDeg = ClampAngle(xDeg, xMinLimit, xMaxLimit);
        Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0);
        Vector3 position = lookAtTarget.position - (rotation * Vector3.forward);
        position = lookAtTarget.position - (rotation * Vector3.forward);
        transform.rotation = rotation;
        transform.position = Vector3.SmoothDamp(transform.position, position, ref velocity, smoothDamp);
    }
    /// <summary>
    /// Removes one 360 step when beyond ±360, then clamps: 400 becomes 40, which stays 40 within
    /// [-80, 80].
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    private void HandleMouse()
    {
        // Panning is skipped during a scripted move, a pinch, multi-touch, an edit press check, or
        // before the game starts.
        if (pauseScroll || isDoZoom || Input.touchCount >= 2 || CakeEdit.Instance.isDoPressCheck || !GameManager.Instance.IsGameStart)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            lastPanPosition = Input.mousePosition;
        }

        else if (Input.GetMouseButton(0))
        {
            // A drag that starts over UI does not pan, but once scrolling has begun it keeps
            // panning over UI.
            if (!isDoScrolling && CommonRay.IsPointerOverUIObject())
                return;
            PanCamera(Input.mousePosition);
        }

        else if (Input.GetMouseButtonUp(0))
        {
            if (startDelay)
                return;
            startDelay = true;
            Timing.RunCoroutine(scrollDelay());
        }
    }

    /// <summary>
    /// Fingers closing give a positive diff, raising TargetZoom and so the ortho size (zoom out).
    /// Example: 100 × 0.1 × 0.02 s = +0.2.
    /// </summary>
    private void ZoomCamera(float deltaMagnitudeDiff)
    {
        if (GameManager.Instance != null)
        {
            if (GameManager.Instance.IsOnMenu)
                return;

            if (GameManager.Instance.mainCamera.orthographic)
            {
                TargetZoom += deltaMagnitudeDiff * orthoZoomSpeed * Time.deltaTime;
                TargetZoom = Mathf.Clamp(TargetZoom, minZoomScale, maxZoomScale);
            }
        }
    }

    IEnumerator<float> cameraUpdate()
    {
        // Waits one frame before the loop starts.
        yield return Timing.WaitForOneFrame;
        while (true)
        {
            if (!isDoScrolling && !isDisableZoom)
            {
                if (isOnZoom && Input.touchCount == 2)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                    {
                        isDoZoom = true;
                        var firstTouchZero = Input.GetTouch(0);
                        var firstTouchOne = Input.GetTouch(1);
                        // Compares the finger distance before and after this frame's movement; the
                        // difference drives ZoomCamera.
                        var firstTouchZeroPreviousPos = firstTouchZero.position - firstTouchZero.deltaPosition;
                        var firstTouchOnePreviousPos = firstTouchOne.position - firstTouchOne.deltaPosition;
                        var preTouchDeltaMag = (firstTouchZeroPreviousPos - firstTouchOnePreviousPos).magnitude;
                        var touchDeltaMag = (firstTouchZero.position - firstTouchOne.position).magnitude;
                        var deltaMagnitudeDiff = preTouchDeltaMag - touchDeltaMag;
                        ZoomCamera(deltaMagnitudeDiff);
                    }
                    else
                    {
                        // Holds isDoZoom one more frame so the frame when a finger lifts does not
                        // start a pan.
                        if (isDoZoom)
                        {
                            yield return Timing.WaitForOneFrame;
                            isDoZoom = false;
                        }
                    }
                }
                else
                {
                    if (isDoZoom)
                    {
                        yield return Timing.WaitForOneFrame;
                        isDoZoom = false;
                    }
                }
                // Eases a quarter of the gap each frame: size 3 toward 5 gives 3.5, then 3.875.
                if(!isZoomUpdate)
                GameManager.Instance.mainCamera.orthographicSize = Mathf.Lerp(GameManager.Instance.mainCamera.orthographicSize, TargetZoom, 0.25f);
            }

            // While paused, only mission cake orbiting runs; there is no panning or follow.
            if (pauseCamera)
            {
                if (LookAtrotateMode && lookAtTarget != null && GameManager.Instance.CurrentMissionCake != null)
                    lookRot();
            }
            else if (LookAtrotateMode && lookAtTarget != null)
                lookRot();
            else
            {
                HandleMouse();
                // The follow is skipped while paused so CameraViewEffect's Lerp alone sets the
                // position.
                if (!pauseScroll)
                    transform.position = Vector3.SmoothDamp(transform.position, movePos.position, ref velocity, smoothDamp);
            }
            yield return 0f;

        }
    }

}
