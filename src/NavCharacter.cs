/*
 * Moves a NavMeshAgent character in one of two ways. The player character goes to the point
 * clicked on a walkable layer, while other characters wander at random inside a region collider.
 * Both cross off-mesh links by hand, either by stepping through waypoints or by playing an
 * enter/exit animation while parented to a target. Per-frame work runs as MEC coroutines in the
 * LateUpdate segment, tagged with this game object so OnDisable and OnDestroy can kill them.
 * Non-player characters listen to GameManager and PlayerDataManager events to show or hide
 * themselves from stored ownership and active state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Lean.Pool;
using MEC;

public class NavCharacter : MonoBehaviour
{
    /// <summary>
    /// Read once in OnEnable to choose the coroutine, then every frame by CharUpdate and
    /// RandomMove; SetMoveState toggles it, for example during CharSelectEvent.
    /// </summary>
    public bool isMoveEnable = true;

    [SerializeField]
    protected int uid = 0;
    public bool isPlayer = false;
    public bool isRandomMove = false;
    public bool isNavLinkMove = false;
    [Space]
    public float minMoveDelay = 1f;
    public float maxMoveDelay = 3f;
    [Space]
    public float rotSpeed = 0f;
    [Space]
    public Collider moveRegion;
    public Collider charCol;
    [SerializeField]
    private string obstacleTagName = "AreaObstacle";
    [SerializeField]
    private string moveAnimBool = "IsMove";

    [Space]
    public LayerMask moveAreaMaks;
    public LayerMask obstacleObjectMask;
    
    public Animator anim;

    [Header("Random Move Option")]
    public float randomMoveRange = 1f;
    protected int id = 0;
    protected string charName;
    protected string charSpeed;

    [SerializeField]
    [GetComponentInChildren(false)]
    public UnityEngine.AI.NavMeshAgent nav = null;
    protected RaycastHit rayHit;
    /// <summary>
    /// Controller of the off-mesh link being crossed; set on the first frame on a link and reset to
    /// null when the link completes.
    /// </summary>
    private OffMeshAniControl lastOffmeshAni = null;
    /// <summary>
    /// Last clicked destination, which is set again after an off-mesh link completes so the walk
    /// continues.
    /// </summary>
    private Vector3 lastMovePos;
    private RaycastHit hitObstacle;
    Vector2 smoothDeltaPosition = Vector2.zero;
    Vector2 velocity = Vector2.zero;
    /// <summary>
    /// Counts Move-type waypoints already reached; a value equal to the waypoint count means the
    /// target is the link end, and it resets to 0 on completion.
    /// </summary>
    private int nextMoveSteb = 0;
    /// <summary>
    /// Blocks LookAtSelect from starting a second selection while one is running.
    /// </summary>
    private bool isDoSelectEvent = false;
    private bool isDoActionAnim = false;
    /// <summary>
    /// While true, charMove leaves off-mesh links to the agent and does not drive them by hand.
    /// </summary>
    private bool offmeshStop = false;
    public bool OffmeshStop
    {
        get
        {
            return offmeshStop;
        }

        set
        {
            offmeshStop = value;
        }
    }

    private UnityEngine.AI.OffMeshLinkData linkData;

    void Awake()
    {
        // An agent assigned in the inspector is kept as is; otherwise the first one in the
        // children is taken and enabled.
        if (!nav)
        {
            nav = GetComponentInChildren<NavMeshAgent>();
            nav.enabled = true;
        }
    }

    void Start()
    {
        // The player registers itself as GameManager.playerChar. Other characters subscribe to pet
        // activation and then run InitStart, either now if data is loaded or later on loadEnd.
        if (SingletonGeneric<GameManager>.Instance != null)
        {
            if (isPlayer)
            {
                SingletonGeneric<GameManager>.Instance.playerChar = this; 
            }
            else
            {
                SingletonGeneric<GameManager>.Instance.petActiveEvent.AddListener(PetActiveEvent);
            }

            if ((isPlayer == false) && (SingletonGeneric<PlayerDataManager>.Instance != null))
            {
                if (!SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd)
                {
                    SingletonGeneric<PlayerDataManager>.Instance.loadEnd.AddListener(InitStart);
                }
                else
                {
                    if (SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd)
                    {
                        InitStart();
                    }
                }
            }
        }
    }

    private void OnEnable()
    {
        if (isMoveEnable && isRandomMove)
        {
            // Both loops are tagged with gameObject so that OnDisable kills them; each activation
            // starts a fresh one.
            Timing.RunCoroutine(RandomMove(), Segment.LateUpdate, gameObject);
        }
        else
        {
            Timing.RunCoroutine(CharUpdate(), Segment.LateUpdate, gameObject);
        }
    }

    private void InitStart()
    {
        Timing.RunCoroutine(Init());
    }

    private IEnumerator<float> Init()
    {
        // After one frame, a uid that is not owned hides the character and waits for buyPetRely to
        // reveal it. An owned uid is shown only when its stored active state equals 1.
        yield return Timing.WaitForOneFrame;

        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey(uid) == false)
        {
            gameObject.SetActive(false);
            SingletonGeneric<GameManager>.Instance.buyPetRely.AddListener(BuyPet);
        }
        else if(SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey(uid))
        {
            if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharGetActiveState(uid) == 1)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        yield return 0f;
    }

    private void OnDisable()
    {
        // Stops the tagged movement loop, SetRotation coroutines and Offmesh coroutines; Init and
        // CharSelectEvent were started untagged and are not affected.
        Timing.KillCoroutines(gameObject);

    }

    /// <summary>
    /// Acts only when uidNum is a stored key: its own uid toggles this character, and -1 toggles
    /// every listener, but only if -1 itself is a stored key.
    /// </summary>
    private void PetActiveEvent(int uidNum, bool isActive)
    {
        if (gameObject == null)
        {
            return;
        }

        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerCharacterContainKey(uidNum))
        {
            if (uidNum == uid)
            {
                if (isActive)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else if (uidNum == -1)
            {
                if (isActive)
                {
                    gameObject.SetActive(true);
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    void OnDestroy()
    {
        if(SingletonGeneric<GameManager>.Instance != null)
        {
            // Removes every subscription made in Start and Init so the singletons keep no
            // reference to a destroyed character.
            SingletonGeneric<GameManager>.Instance.buyPetRely.RemoveListener(BuyPet);
            SingletonGeneric<GameManager>.Instance.petActiveEvent.RemoveListener(PetActiveEvent);
        }

        if (SingletonGeneric<PlayerDataManager>.Instance != null)
        {
            SingletonGeneric<PlayerDataManager>.Instance.loadEnd.RemoveListener(InitStart);
        }

        Timing.KillCoroutines(gameObject);
    }

    /// <summary>
    /// Only the matching uid reacts. The camera moves to charCol's position, or to the root if
    /// charCol is absent, and its callback spawns the gen effect at that transform, activates the
    /// character and plays the level-up sound. The listener is removed at once, before the callback
    /// runs.
    /// </summary>
    private void BuyPet(int uid)
    {
        if((this.uid == uid) && gameObject != null)
        {
            Transform targetPos = transform;
            if(charCol != null)
            {
                targetPos= charCol.transform;
            }
            SingletonGeneric<CameraHandler>.Instance.CameraViewCallback(targetPos.position, 0.3f, false, 5f, 0, () => {
                GameObject effectObj = LeanPool.Spawn(SingletonGeneric<GameManager>.Instance.genEffect);
                effectObj.transform.SetParent(targetPos);
                effectObj.transform.localPosition = Vector3.zero;

                gameObject.SetActive(true);
                SingletonGeneric<GlobalAudioManager>.Instance.PlaySE(SingletonGeneric<CommonAudioClip>.Instance.CakeLevelUP, true, 1);
            });
            SingletonGeneric<GameManager>.Instance.buyPetRely.RemoveListener(BuyPet);
        }
    }

    public void LookAtSelect()
    {
        if (isDoSelectEvent)
        {
            return;
        }

        // Set before the coroutine starts, so repeated taps during the action are ignored until it
        // ends.
        isDoSelectEvent = true;
        Timing.RunCoroutine(CharSelectEvent());
    }

    private IEnumerator<float> CharSelectEvent()
    {
        // Movement is disabled and the character turns over 0.3 s, to 180° yaw for the player or
        // 0° for others. The agent is then stopped and "Action" is crossfaded, and the loop waits
        // until FinishAnim clears isDoActionAnim before it resumes the agent and re-enables
        // movement.
        SetMoveState(false);

        if (isPlayer)
        {
            SetRotation(Quaternion.Euler( new Vector3(0, 180f, 0)),0.3f);
        }
        else
        {
            SetRotation(Quaternion.Euler(new Vector3(0, 0f, 0)), 0.3f);
        }

        isDoActionAnim = true;
        StopChar(true);
        anim.CrossFade("Action", 0.25f, 0);

        while(true)
        {
            if (isDoActionAnim == false)
            {
                StopChar(false);
                break;
            }
            yield return Timing.WaitForOneFrame;
        }
        isDoSelectEvent = false;
        SetMoveState(true);
        
        yield return 0f;
    }

    private void FinishAnim()
    {
        isDoActionAnim = false;
    }

    public void SetMoveState(bool state)
    {
        isMoveEnable = state;
    }

    /// <summary>
    /// Setting the destination to its own position drops any remaining path before isStopped is
    /// applied; off the NavMesh nothing changes.
    /// </summary>
    public void StopChar(bool state)
    {
        if (nav.isOnNavMesh)
        {
            nav.SetDestination(transform.position);
            nav.isStopped = state;
        }
    }

    /// <summary>
    /// The agent is disabled during the teleport so it cannot hold the transform at its old
    /// position, and its previous enabled state is restored afterwards. The rotation and up-axis
    /// updates that Move links switch off are turned back on.
    /// </summary>
    public void SetPosition(Transform targetPos)
    {
        bool lastNavState = nav.enabled;
        nav.enabled = false;
        if (nav.isOnNavMesh)
        {
            nav.isStopped = true;
        }

        transform.position = targetPos.position;

        if (nav.isOnNavMesh)
        {
            nav.isStopped = false;
        }

        nav.enabled = lastNavState;
        nav.transform.rotation = targetPos.rotation;
        nav.updateRotation = true;
        nav.updateUpAxis = true;
    }

    public void SetRotation(Quaternion targetRot, float time)
    {
        Timing.RunCoroutine(SetRotationEvent(targetRot, time),gameObject);
    }

    /// <summary>
    /// Slerps from the current rotation with t = elapsed/time, so the last step reaches the target
    /// exactly. Example: time 0.3 with 0.1 s frames gives t = 0.33, 0.67 and then 1.0.
    /// </summary>
    private IEnumerator<float> SetRotationEvent(Quaternion targetRot, float time)
    {
        float timeCheck = 0f;
        while (true)
        {
            timeCheck += Time.deltaTime;
            transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRot, timeCheck / time);
            if (timeCheck >= time)
            {
                yield break;
            }
            yield return 0f;
        }
    }

    /// <summary>
    /// With the agent disabled, this spends about 0.25 s turning toward endPos and lerping toward
    /// moveTarget with a growing factor. It then parents to moveTarget, snaps the local pose, plays
    /// "Enter" or "Exit", and passes that clip's length to FinishAnimCheck under the "Offmesh" tag.
    /// </summary>
    private IEnumerator<float> SmoothAnimStart(Vector3 endPos)
    {
        nav.isStopped = false;
        nav.enabled = false;

        float animLength = 0;
        float smoothTime = 0f;

        while (smoothTime <= 0.25f)
        {
            var nav_rotation = Quaternion.LookRotation(endPos - transform.position);
            nav_rotation.x = 0f;
            nav_rotation.z = 0f;
            transform.rotation = Quaternion.Slerp(transform.rotation, nav_rotation, rotSpeed * Time.deltaTime);
            transform.position = Vector3.Lerp(transform.position, lastOffmeshAni.moveTarget.position, smoothTime);
            smoothTime += Time.deltaTime;
            yield return 0f;
        }

        transform.SetParent(lastOffmeshAni.moveTarget);
        if (lastOffmeshAni.isEnter)
        {
            lastOffmeshAni.anim.Play("Enter");
            animLength = lastOffmeshAni.anim.GetClip("Enter").length;
        }
        else
        {
            lastOffmeshAni.anim.Play("Exit");
            animLength = lastOffmeshAni.anim.GetClip("Exit").length;
        }

        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        Timing.RunCoroutine(FinishAnimCheck(animLength), gameObject, "Offmesh");

        yield return 0f;
    }

    /// <summary>
    /// Exits early if the link was already cleared (for example by StopNavLinkMove) or is not Anim
    /// type. Otherwise it waits the clip length, reparents to CharRoot, re-enables and completes
    /// the link, and resumes toward lastMovePos unless a skill event is active.
    /// </summary>
    private IEnumerator<float> FinishAnimCheck(float length)
    {
        yield return Timing.WaitForOneFrame;
        float time = 0;

        if (lastOffmeshAni == null || lastOffmeshAni.moveType != NavMoveType.Anim)
        {
            yield break;
        }

        while (time < length)
        {
            time += Time.deltaTime;

            yield return 0f;
        }

        if (lastOffmeshAni.moveType == NavMoveType.Anim)
        {
            transform.parent = SingletonGeneric<GameManager>.Instance.CharRoot.transform;
            nav.enabled = true;
            nav.CompleteOffMeshLink();
            nav.isStopped = false;
            if (!SingletonGeneric<PlayerDataManager>.Instance.UseSkillEvent)
            {
                nav.SetDestination(lastMovePos);
            }

            lastOffmeshAni = null;
            isNavLinkMove = false;
        }

        yield return 0f;
    }

    /// <summary>
    /// Cancels any Offmesh-tagged animation coroutine and finishes the current link at once, from
    /// the character's current position.
    /// </summary>
    public void StopNavLinkMove()
    {
        Timing.KillCoroutines(gameObject, "Offmesh");
        transform.parent = SingletonGeneric<GameManager>.Instance.CharRoot.transform;
        nav.enabled = true;
        nav.CompleteOffMeshLink();
        nav.isStopped = false;
        nav.SetDestination(lastMovePos);
        lastOffmeshAni = null;
        isNavLinkMove = false;
    }

    /// <summary>
    /// Rejects the click during multi-touch, camera scroll, zoom or look-at rotation, edit mode,
    /// skill events, menus, before the game starts, during a mission cake, or when the pointer is
    /// over UI.
    /// </summary>
    private bool MoveCondition()
    {
        if(Input.touchSupported && Input.touchCount >= 2)
        {
            return false;
        }

        if(SingletonGeneric<CameraHandler>.Instance.isDoScrolling 
            || SingletonGeneric<CameraHandler>.Instance.isDoZoom 
            || SingletonGeneric<CameraHandler>.Instance.LookAtrotateMode 
            || SingletonGeneric<CakeEdit>.Instance.IsEditMode 
            || SingletonGeneric<PlayerDataManager>.Instance.UseSkillEvent
            || SingletonGeneric<GameManager>.Instance.IsOnMenu
            || !SingletonGeneric<GameManager>.Instance.IsGameStart
            || SingletonGeneric<GameManager>.Instance.isStartMissionCake
            || CommonRay.IsPointerOverUIObject())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called each frame for the player only. It first syncs the move animation bool with remaining
    /// distance (over 0.1 counts as moving, except on a link while a menu is open), then handles a
    /// click on release, then drives any off-mesh link.
    /// </summary>
    private void charMove()
    {
        if(SingletonGeneric<GameManager>.Instance == null)
        {
            return;
        }
        if (nav.enabled && gameObject.activeInHierarchy)
        {
            if (nav.isOnNavMesh)
            {
                if (nav.remainingDistance > 0.1f)
                {
                    if (nav.isOnOffMeshLink && SingletonGeneric<GameManager>.Instance.IsOnMenu)
                    {
                        anim.SetBool(moveAnimBool, false);
                    }
                    else
                    {
                        anim.SetBool(moveAnimBool, true);
                    }
                }
                else
                {
                    anim.SetBool(moveAnimBool, false);
                }
            }
        }

        if (nav == null || nav.enabled == false)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }
        
        if(Input.GetMouseButtonUp(0))
        {
            if (!MoveCondition())
            {
                return;
            }
            if (Physics.Raycast(SingletonGeneric<GameManager>.Instance.mainCamera.ScreenPointToRay(Input.mousePosition), out rayHit, float.MaxValue, moveAreaMaks))
            {
                // A successful raycast always has a hit object, so any hit on the obstacle mask
                // cancels the click.
                if (Physics.Raycast(SingletonGeneric<GameManager>.Instance.mainCamera.ScreenPointToRay(Input.mousePosition), out hitObstacle, float.MaxValue, obstacleObjectMask))
                {
                    if (hitObstacle.transform.gameObject != null)
                    {
                        return;
                    }
                }

                if (!rayHit.collider.CompareTag(obstacleTagName))
                {
                    // During link traversal the destination is kept, but the click effect still
                    // spawns.
                    if (isNavLinkMove == false)
                    {
                        nav.SetDestination(rayHit.point);
                        lastMovePos = rayHit.point;
                    }
                    LeanPool.Spawn(SingletonGeneric<GameManager>.Instance.clickEffects, rayHit.point, Quaternion.identity, null);
                }
            }
        }

        if (nav.isOnOffMeshLink && !offmeshStop)
        {
            isNavLinkMove = true;
            nav.isStopped = true;
            linkData = nav.currentOffMeshLinkData;

            // Raised by baseOffset so the target matches the agent's height above the NavMesh.
            Vector3 endPos = linkData.endPos + (Vector3.up * nav.baseOffset);

            if (lastOffmeshAni == null)
            {
                // Without a controller in the link's parents, the link is completed immediately
                // and the walk resumes toward lastMovePos.
                lastOffmeshAni = linkData.offMeshLink.GetComponentInParent<OffMeshAniControl>();
                if (lastOffmeshAni == null)
                {
                    transform.parent = SingletonGeneric<GameManager>.Instance.CharRoot.transform;
                    nav.enabled = true;
                    nav.CompleteOffMeshLink();
                    nav.isStopped = false;
                    nav.SetDestination(lastMovePos);
                    lastOffmeshAni = null;
                    isNavLinkMove = false;
                    return;
                }

                // isEnter is true when the link ends at its start transform, meaning the link is
                // being crossed backwards.
                if (linkData.endPos == linkData.offMeshLink.startTransform.position)
                {
                    lastOffmeshAni.isEnter = true;
                }
                else
                {
                    lastOffmeshAni.isEnter = false;
                }
            }


            // The Move type is stepped here, one frame at a time; the Anim type hands the link to
            // SmoothAnimStart, which disables the agent until FinishAnimCheck completes the link.
            switch(lastOffmeshAni.moveType)
            {
                case NavMoveType.Move:
                    Vector3 moveTargetPos = endPos;
                    // When exiting, or with a single waypoint, waypoints are used in order. When
                    // entering with two or more, they are used in reverse: with 3 waypoints, steps
                    // 0, 1 and 2 target indices 2, 1 and 0, and step 3 targets endPos.
                    if (lastOffmeshAni.MoveWayPoints.Length != 0 && nextMoveSteb < lastOffmeshAni.MoveWayPoints.Length)
                    {
                        if (lastOffmeshAni.isEnter == false || lastOffmeshAni.MoveWayPoints.Length <= 1)
                        {
                            moveTargetPos = lastOffmeshAni.MoveWayPoints[nextMoveSteb].position;
                        }
                        else if (lastOffmeshAni.isEnter && lastOffmeshAni.MoveWayPoints.Length >= 2)
                        {
                            int wayRevIndex = lastOffmeshAni.MoveWayPoints.Length - 1 - nextMoveSteb;

                            if (wayRevIndex < 0)
                            {
                                wayRevIndex = 0;
                            }

                            moveTargetPos = lastOffmeshAni.MoveWayPoints[wayRevIndex].position;
                        }
                    }

                    // The agent's own rotation and up-axis updates are turned off so they cannot
                    // override the manual turn; completion turns them back on.
                    nav.updateRotation = false;
                    nav.updateUpAxis = false;

                    Vector3 nav_direction = moveTargetPos - transform.position;
                    nav_direction.y = 0f;
                    var nav_rotation = Quaternion.LookRotation(nav_direction);
                    nav.transform.rotation = Quaternion.Slerp(transform.rotation, nav_rotation, Time.deltaTime * rotSpeed);
                    // Moves at the agent's speed per second. MoveTowards lands exactly on the
                    // target once within one step, so the equality check below can succeed.
                    nav.transform.position = Vector3.MoveTowards(nav.transform.position, moveTargetPos, nav.speed * Time.smoothDeltaTime);

                    // Reaching a waypoint advances the step. Reaching endPos after every waypoint
                    // completes the link: with 2 waypoints, steps 0 and 1 are waypoints and step 2
                    // is the end.
                    if (nav.transform.position == moveTargetPos)
                    {
                        if (nextMoveSteb >= lastOffmeshAni.MoveWayPoints.Length)
                        {
                            nav.enabled = true;
                            nav.CompleteOffMeshLink();
                            nav.isStopped = false;
                            lastOffmeshAni = null;
                            nav.updateRotation = true;
                            nav.updateUpAxis = true;
                            isNavLinkMove = false;
                            nextMoveSteb = 0;

                            return;
                        }
                        else
                        {
                            nextMoveSteb++;
                        }
                    }
                    break;

                case NavMoveType.Anim:
                    // Hands the link to SmoothAnimStart, which disables the agent; with the agent
                    // disabled, charMove returns early until the link finishes.
                    Timing.RunCoroutine(SmoothAnimStart(endPos), gameObject, "Offmesh");
                    break;
            }
        }
    }

    private IEnumerator<float> CharUpdate()
    {
        // After a 0.15 s delay, an inactive object ends the loop. Otherwise charMove runs every
        // frame, but only for the player with movement enabled.
        yield return Timing.WaitForSeconds(0.15f);

        if (!gameObject.activeInHierarchy)
        {
            yield break;
        }

        while (true)
        {
            if (isPlayer && isMoveEnable)
            {
                charMove();
            }

            yield return 0f;
        }
    }

    private IEnumerator<float> RandomMove()
    {
        yield return Timing.WaitForOneFrame;
        nav.enabled = true;
        Vector3 randomizePos = Vector3.zero;
        Vector3 randomMoveVec = Vector3.zero;

        // The first wander starts after 1.5 s. Once a move has been issued, each later pick resets
        // the timer to a random delay between minMoveDelay and maxMoveDelay.
        float currentTime = 1.5f;

        RaycastHit regionHit;
        // Links are not auto-traversed, so the agent stops at a link instead of jumping across it.
        nav.autoTraverseOffMeshLink = false;
        bool firstMove = false;

        while (true)
        {
            if (gameObject.activeInHierarchy && isMoveEnable)
            {
                if (moveRegion == null && Physics.Raycast(transform.position, Vector3.down, out regionHit, 10f, SingletonGeneric<CakeEdit>.Instance.editAreaMask))
                {
                    if (regionHit.collider != null)
                    {
                        moveRegion = regionHit.collider;
                    }
                }

                if (currentTime > 0)
                {
                    currentTime -= Time.deltaTime;
                }
                else
                {
                    if (firstMove)
                    {
                        currentTime = UnityEngine.Random.Range(minMoveDelay, maxMoveDelay);
                    }

                    while (true)
                    {
                        // A random direction of unit length is retried one frame at a time until
                        // the current position plus the direction lies inside moveRegion's bounds.
                        // While moveRegion is null, this retry never succeeds.
                        randomizePos = new Vector3(Random.Range(-10, 10), 0, Random.Range(-10, 10)).normalized;
                        if (moveRegion != null)
                        {
                            if (moveRegion.bounds.Contains(transform.position + randomizePos))
                            {
                                break;
                            }
                        }

                        yield return Timing.WaitForOneFrame;
                    }

                    randomMoveVec = randomizePos * randomMoveRange;
                    if (nav.isOnNavMesh)
                    {
                        StopMotion();
                        nav.enabled = true;

                        nav.SetDestination( transform.position + randomMoveVec);
                        firstMove = true;
                    }
                    else
                    {
                        // When off the NavMesh, the agent is disabled for one frame and enabled
                        // again.
                        nav.enabled = false;
                        yield return Timing.WaitForOneFrame;
                        nav.enabled = true;
                    }
                }


                if (nav.isOnNavMesh)
                {
                    if (nav.remainingDistance > 0.1f)
                    {
                        nav.isStopped = false;
                        anim.SetBool(moveAnimBool, true);
                    }
                    else
                    {
                        StopMotion();
                    }

                    // Projects the agent's next step onto the local right and forward axes and
                    // low-pass filters it into smoothDeltaPosition with a 0.15 s time constant.
                    Vector3 worldDeltaPosition = nav.nextPosition - transform.position;

                    float dx = Vector3.Dot(transform.right, worldDeltaPosition);
                    float dy = Vector3.Dot(transform.forward, worldDeltaPosition);
                    Vector2 deltaPosition = new Vector2(dx, dy);

                    float smooth = Mathf.Min(1.0f, Time.deltaTime / 0.15f);
                    smoothDeltaPosition = Vector2.Lerp(smoothDeltaPosition, deltaPosition, smooth);
                }
            }
            else if (gameObject.activeInHierarchy && isMoveEnable == false)
            {
                StopMotion();
            }
            else if (gameObject.activeInHierarchy == false)
            {
                // An inactive object ends the loop; OnEnable starts a new one.
                yield break;
            }

            yield return 0f;
        }
    }

    /// <summary>
    /// Clears velocity and stops the agent so it halts at once, and switches the move animation
    /// off.
    /// </summary>
    private void StopMotion()
    {
        nav.velocity = Vector3.zero;
        nav.isStopped = true;
        anim.SetBool(moveAnimBool, false);
    }
}
