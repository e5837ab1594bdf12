/*
 * Building objects placed on a cake. BaseBuild registers itself in the player's saved build data
 * once that data has loaded, and renames itself from the game database whenever the language
 * changes. It also swaps its model when a skin is applied or reset. A skin change destroys the old
 * model, creates the new one under the same parent with the old rotation, then calls SetCol, which
 * starts a coroutine that rebuilds a carving NavMeshObstacle on the collider. SetFlyObject, placed
 * under a build, waits until that build has an obstacle, then turns it off and moves the collider
 * to its layer.
 */
using Assets.SimpleLocalization;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.AI;
using UnityForge;

//높이에 방해가 되지 않게하고 빠르게 설치 
public class BuildParent : MonoBehaviour
{
    public Transform modelParent;
}

//층수에 따른 방해를 하지 않도록 한다. 
public class SetFlyObject : MonoBehaviour
{
    /// <summary>
    /// Layer given to the parent build's collider object once its obstacle is switched off.
    /// </summary>
    [GameObjectLayerAttribute]
    public int layerNum;

    void Start()
    {
        Timing.RunCoroutine(checkNav());
    }

    IEnumerator<float> checkNav()
    {
        // The first frame is skipped, then the parent is checked once per frame; the loop ends
        // only through the yield break below, so it keeps polling while no parent build with an
        // obstacle is found.
        yield return Timing.WaitForOneFrame;

        while(true)
        {
            BaseBuild parentBuild = transform.GetComponentInParent<BaseBuild>();

            if (parentBuild != null)
            {
                NavMeshObstacle navObstacle = parentBuild.GetComponentInChildren<NavMeshObstacle>();

                if (navObstacle != null)
                {
                    // Both the first obstacle found under the build and the one on the collider's
                    // own object are turned off, and these may be the same component.
                    navObstacle.enabled = false;
                    parentBuild.col.gameObject.layer = layerNum;
                    parentBuild.col.GetComponent<NavMeshObstacle>().enabled = false;

                    yield break ;
                }
            }

          yield return Timing.WaitForOneFrame;
        }
    }
}


public class BaseBuild : MonoBehaviour
{
    /// <summary>
    /// When true, Start registers this build in the player's data: right away if loading has
    /// finished, otherwise on the loadEnd event.
    /// </summary>
    [SerializeField]
    protected bool isInitStart  = false;
    
    [Highlight(HighlightColor.Red)]
    public int level;

    [Highlight(HighlightColor.Orange)]
    public GameObject modelObject = null;
    [SerializeField]
    protected int buildskinCategory;

    /// <summary>
    /// Key of this build in the player's build data and the lookup key for its name; ChangeLan does
    /// nothing while it is zero or less.
    /// </summary>
    [Space]
    [SerializeField]
    protected int uid;     //저장할 수 있는 유니크 
    [Space]
    [SerializeField]
    protected int id;      //同じの　ハウスID
    [SerializeField]
    protected string    buildName;

    /// <summary>
    /// Chooses which database table ChangeLan and SetChangeSkin read; only 0, 2, 3 and 4 are
    /// handled there.
    /// </summary>
    [SerializeField]
    [HelpBox("None = -1\nBuild = 0\nMix = 1\nFlower = 2\nLight = 3\nFurniture = 4\nItem = 5\nResource = 6, \nCreate = 7", HelpBoxType.Warning)]
    int createType; //임시 == 타워 생성 방식 
    [Space]
    [SerializeField]
    Sprite iconImage; 

    public int Uid
    {
        set
        {
            uid = value;
        }
        get
        {
            return this.uid;
        }
    }

    public int Id
    {
        set
        {
            id = value;
        }

        get
        {
            return this.id;
        }
    }

    public string BuildName
    {
        set
        {
            buildName = value;
        }

        get
        {
            return this.buildName;
        }
    }


    [SerializeField]
    [GetComponentInChildren]
    public Collider col;
   
    public void ToggleCollider()
    {
        // Turns the collider's object on when it is off, and off when it is on.
        if(!col.gameObject.activeSelf)
        {
            EnableCollider();
            return; 
        }

        DisableCollider();
    }

    public Transform modelParents;
    public Animation anim;
    public Animation Anim
    {
        set
        {
            anim = value;
        }

        get
        {
            return this.anim;
        }
    }

    
    public Sprite IconImage{
        set{
            iconImage = value;
        }

        get{
            return this.iconImage;
        }
    }


    /// <summary>
    /// ResetSkin does nothing when the skin UI's selected item equals this value.
    /// </summary>
    int lastSkinUID = 0;

    float pressTime;

    BuildData buildData;
    public BuildData BuildData
    {
        set
        {
            buildData = value;
        }
        get
        {
            return this.buildData;
        }
    }

    /// <summary>
    /// True while SetNavMeshObstacle runs, so SetCol will not start a second one.
    /// </summary>
    bool initCol;

    /// <summary>
    /// Mission builds skip the obstacle setup in both SetCol and SetNavMeshObstacle.
    /// </summary>
    public bool isMissionBuild = false;

    public int CreateType
    {
        set{
            createType = value;
        }

        get{
            return this.createType;
        }
    }

    public int BuildSkinCategory{
        set{
            buildskinCategory = value;
        }

        get{
            return this.buildskinCategory;
        }
    }

    public int LastSkinUID
    {
        set
        {
            lastSkinUID = value;
        }
        get
        {
            return this.lastSkinUID;
        }
    }

    protected virtual void Start()
    {
        // Falls back to an Animation on this object when none was assigned.
        if (anim == null)
        {
            anim = GetComponent<Animation>();
        }

        LocalizationManager.changeEvent.AddListener(ChangeLan);

        // Registration needs loaded player data, so it waits for loadEnd while loading is
        // unfinished; InitStart removes that listener itself only in the already-registered case,
        // and OnDestroy removes it in every case.
        if (isInitStart && !PlayerDataManager.Instance.IsDataLoadEnd) {
            PlayerDataManager.Instance.loadEnd.AddListener(InitStart);
        } else if(isInitStart && PlayerDataManager.Instance.IsDataLoadEnd) {
            InitStart();
        }        

        // Before the game starts, every build that runs Start overwrites tutoObjPos, so the last
        // one to start is kept.
        if (!GameManager.Instance.IsGameStart)
        {
            GameManager.Instance.tutoObjPos = transform;
        }



        // Runs once here as well, so the name is filled before any language change.
        ChangeLan();
    }

    protected virtual void InitStart()
    {
        // If a record for this uid already exists under the main cake, only the loadEnd listener
        // is dropped; otherwise a record is added with the uid, id, this component, 0 and the
        // create type.
        if(PlayerDataManager.Instance.PlayerBuildContainKey(PlayerDataManager.Instance.GetMainCakeUID , Uid))
        {
            if (PlayerDataManager.Instance.loadEnd.listenerCount != 0)
                PlayerDataManager.Instance.loadEnd.RemoveListener(InitStart);

            return;
        }
        else
        {           
            PlayerDataManager.Instance.PlayerSetBuildData(PlayerDataManager.Instance.GetMainCakeUID,Uid,id,this, 0 , CreateType);
        }
    }

    private void OnDestroy()
    {
        LocalizationManager.changeEvent.RemoveListener(ChangeLan);
        // The listener is removed only while a PlayerDataManager instance still exists.
        if (PlayerDataManager.Instance != null)
            PlayerDataManager.Instance.loadEnd.RemoveListener(InitStart);
    }

    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
    private void OnApplicationQuit(){
        // Stops coroutines tagged with this object, which includes the obstacle setup that SetCol
        // starts.
        Timing.KillCoroutines(this.gameObject);
    }

    protected virtual void ChangeLan()
    {
        // A uid of zero or less gets no lookup. Only create types 0, 2, 3 and 4 have a name table;
        // any other type keeps its current BuildName.
        if (uid <= 0)
        {
            return;
        }

        //overwrite
        if (CreateType == 0) //0 house
        {
            BuildName = SingletonGeneric<GameDataBase>.Instance.GetHouseName(Uid);
        }
        else if (CreateType == 2) // 2 flower
        {
            BuildName = SingletonGeneric<GameDataBase>.Instance.GetFlowerName(Uid);
        }
        else if (CreateType == 4) { //furniture
            BuildName = SingletonGeneric<GameDataBase>.Instance.GetFurnitureName(Uid);
        }
        else if (CreateType == 3)
        { //Light
            BuildName = SingletonGeneric<GameDataBase>.Instance.GetLightName(Uid);
        }
    }

    //활성화 비활성화를 ON OFF 해야하는 것에 대한 방식으로 결정 된다. .. 
    public void EnableCollider()
    {
        col.gameObject.SetActive(true);
    }

    public void DisableCollider()
    {
        col.gameObject.SetActive(false);
    }

    public void buildStorage()
    {
        // Removes the record only when it exists under the main cake, passing this build's
        // BuildData along.
        if(PlayerDataManager.Instance.PlayerBuildContainKey(PlayerDataManager.Instance.GetMainCakeUID ,Uid))
        {
            PlayerDataManager.Instance.PlayerBuildRemoveTarget(PlayerDataManager.Instance.GetMainCakeUID ,Uid,this.BuildData);
        }
    }


    public void buildStorageMission()
    {
        if (PlayerDataManager.Instance.PlayerBuildContainKeyMission(GameManager.Instance.CurrentMissionCake.uid, Uid))
        {
            PlayerDataManager.Instance.PlayerBuildRemoveTargetMission(Uid, this.BuildData);
        }
    }

    public virtual void UpdateFactoryGen()
    {
        //Over writer
    }

    public virtual void SkinCheck()
    {
        int skinUID = 0;

        // With a current mission cake the skin comes from mission data, otherwise from the main
        // cake. A result of 0 means no stored skin, and the model stays as it is.
        if (GameManager.Instance.CurrentMissionCake != null)
        {
            skinUID = PlayerDataManager.Instance.PlayerGetMissionSkinUID(GameManager.Instance.CurrentMissionCake.uid,this.Uid, this.Id);
        }
        else
        {
            skinUID = PlayerDataManager.Instance.PlayerBuildGetSkinUID(PlayerDataManager.Instance.GetMainCakeUID,Uid, Id);
        }
        
        if (skinUID != 0)
        {                                         
            SetChangeSkin(skinUID, true);
        }
    }


    public void ResetSkin()
    {
        int skinUID = 0; 

        //초기화 값을 가져와서 리셋 시킨다.
        if (GameManager.Instance.CurrentMissionCake != null)
        {
            skinUID = PlayerDataManager.Instance.PlayerBuildGetSkinUIDMini(GameManager.Instance.CurrentMissionCake.uid, this.Uid, this.Id);
        }
        else{
            skinUID = PlayerDataManager.Instance.PlayerBuildGetSkinUID(PlayerDataManager.Instance.GetMainCakeUID,Uid, Id);
        }
        

        // Cleared before the checks below, so the selection is dropped even when nothing gets
        // reset.
        CakeEdit.Instance.CurrentSelectObj = null;

        //같으면 스킨 취소도 못하게 한다.
        if (GameManager.Instance.skinUI.CurrentSelectItemUID == skinUID)
        {
            return;
        }

        // Also returns when the selected item is the last skin applied.
        if (GameManager.Instance.skinUI.CurrentSelectItemUID == LastSkinUID)
        {
            return;
        }


        // With no stored skin, the model listed under the build's own Uid is loaded; for example,
        // a stored skin of 0 leads to SetChangeSkin(Uid, false).
        if (skinUID != 0)
        {
            SetChangeSkin(skinUID,false);
        }
        else
        {
            SetChangeSkin(Uid,false);
        }
    }

    

    /// <summary>
    /// overWriter 가 필요한 곳에서는 해라
    /// </summary>
    public virtual void SetChangeSkin( int uid,bool isLoad = false)
    {
        // The running animation is stopped before the model it plays on is swapped.
        anim.Stop();

        // The parent is taken from the current model before that model is destroyed, and is kept
        // for later swaps.
        if(modelParents == null)
        {
            modelParents = modelObject.transform.parent;
        }

        // 모델의 방향값을 저장한다.
        Quaternion lastModelRot = modelObject.transform.localRotation;

        //이전 모델을 삭제한다.
        Destroy(modelObject);
        
        // The parameter uid, not the field, picks the database row, and the create type picks the
        // table; the prefab path is housePath plus that row's model name.
        if(CreateType == 0)
            modelObject = GameObject.Instantiate(ResourceLoadManager.Load<GameObject>(SingletonGeneric<GameDataBase>.Instance.housePath + SingletonGeneric<GameDataBase>.Instance.Data.HouseDicDB[uid].ModelObj));
        else if(CreateType == 2)
            modelObject = Instantiate(ResourceLoadManager.Load<GameObject>(SingletonGeneric<GameDataBase>.Instance.housePath + SingletonGeneric<GameDataBase>.Instance.Data.FlowerDicDB[uid].ModelObj));
        else if(CreateType == 4)
            modelObject = GameObject.Instantiate(ResourceLoadManager.Load<GameObject>(SingletonGeneric<GameDataBase>.Instance.housePath + SingletonGeneric<GameDataBase>.Instance.Data.FurnitureDicDB[uid].ModelObj));
        else if(CreateType == 3)
        modelObject = GameObject.Instantiate(ResourceLoadManager.Load<GameObject>(SingletonGeneric<GameDataBase>.Instance.housePath + SingletonGeneric<GameDataBase>.Instance.Data.LightDecoDicDB[uid].ModelObj));
        
        // SetParent keeps the world transform by default, which changes the local scale under a
        // scaled parent, so the prefab's own scale is read here and written back after parenting.
        Vector3 localScale = modelObject.transform.localScale; 

        if(modelParents != null)
        {
            modelObject.transform.SetParent(modelParents);
        }   
            
        // Centred on the parent and turned the same way as the old model.
        modelObject.transform.localPosition  = new Vector3(0,0,0);
        modelObject.transform.localRotation  = lastModelRot;
        modelObject.transform.localScale = localScale; 


        anim.Play("BuildApear", PlayMode.StopAll);

        // Rebuilds the obstacle for the new model's collider.
        SetCol();
    }

    protected IEnumerator<float> SetNavMeshObstacle()
    {
        initCol = true;

        yield return Timing.WaitForOneFrame;
        if(isMissionBuild)
            yield break;
        
        if(col != null)
        {
            // An obstacle already on the collider is destroyed; Destroy takes effect later in the
            // frame, so the wait below lets it go before a new one is added.
            NavMeshObstacle navObstacle = col.gameObject.GetComponent<NavMeshObstacle>();
             
            if (navObstacle)
                Destroy(navObstacle);
        }   


        yield return Timing.WaitForOneFrame;

        if (col == null)
        {
            // Without a collider, the first BoxCollider under the first child of modelParents is
            // used; SetCol starts this coroutine only when that parent has a child.
            col = modelParents.transform.GetChild(0).GetComponentInChildren<BoxCollider>();
        }

        if (col == null)
        {
            initCol = false;
            yield break;
        }

        NavMeshObstacle tempNav = col.gameObject.AddComponent<NavMeshObstacle>();

        if (tempNav != null)
        {
            // A 1×1×1 box centred on the collider object's origin. It carves the navmesh only
            // while stationary: moving more than 0.1 units counts as moving, and 0.5 seconds
            // without that counts as stationary again.
            tempNav.shape = NavMeshObstacleShape.Box;
            tempNav.center = Vector3.zero;
            tempNav.size = Vector3.one;

            tempNav.carving                 = true;
            tempNav.carvingMoveThreshold    = 0.1f;
            tempNav.carvingTimeToStationary = 0.5f;
            tempNav.carveOnlyStationary     = true;
        }

        // Lets SetCol start a new setup on the next skin change.
        initCol = false;
        yield return 0;
    }

    /// <summary>
    /// overWriter 가 필요한 곳에서는 해라 
    /// </summary>
    public virtual void SetCol()
    {
        if (isMissionBuild)
            return;

        if (modelParents != null)
        {
            if(modelParents.childCount > 0)
            {
            
                // Runs only when the model parent has children and no setup is in progress; the
                // coroutine is tagged with this object, so OnApplicationQuit can stop it.
                if(!initCol)
                    Timing.RunCoroutine(SetNavMeshObstacle(),this.gameObject);
            }
        }
    }
}
