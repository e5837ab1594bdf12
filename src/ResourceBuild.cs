/*
 * Runs a resource factory building that pays the player a generated amount on a timer. Awake hides
 * the object, and a frame later InitStart either picks up the player's saved build entry or
 * registers a new one, then primes the timer and starts GenItemLoop once the heart generation
 * level is above zero. The loop adds deltaTime to RecordTime, whose setter saves the value through
 * PlayerDataManager, and pays SetAmountText each time BuildGenTime is reached. GetGenAmount builds
 * the per-cycle amount as a numeric string from table data, level, main cake level, evolution
 * steps and buffs. It writes that amount into shared FastString buffers that GetItem and the UI
 * read.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Lean.Pool;
using MEC;
using UnityEngine;

public class ResourceBuild : BaseBuild
{
    /// <summary>
    /// First child of the model object, shown or hidden by the heart speed buff and taken again
    /// whenever the model is swapped.
    /// </summary>
    private GameObject buffEffects;

    /// <summary>
    /// Production level: the payout loop only runs while this is above zero, and SetResourceAmoumt
    /// passes it to GetGenAmount as the factory level.
    /// </summary>
    [SerializeField] private ObscuredInt heartGenLevel = 0;
    /// <summary>
    /// Seconds gathered toward the next payout; writes through RecordTime are saved, writes to this
    /// field are not.
    /// </summary>
    private float recordTime;

    /// <summary>
    /// Reused buffers: FactorylevelMul holds intermediate amounts, AmountText the latest result and
    /// SetAmountText the amount GetItem pays out.
    /// </summary>
    private FastString amountText = new FastString(64);
    private FastString setAmountText = new FastString(64);
    private FastString factorylevelMul = new FastString(64);
    /// <summary>
    /// Set in OnDestroy so GetItem stops paying once the component is gone.
    /// </summary>
    private bool isDestroy = false;

    [HideInInspector] public ResourceUIItem buildUI;
    /// <summary>
    /// One-shot guard so GemLoopCheck never starts a second GenItemLoop; nothing resets it.
    /// </summary>
    private bool isStartGemLoop;

    /// <summary>
    /// Formatted gain between the next two levels, filled by SetResourceAmoumt.
    /// </summary>
    [HideInInspector] public FastString nextEffect = new FastString(32);

    public float RecordTime
    {
        get => recordTime;
        set
        {
            recordTime = value;
            // Negative values are clamped to 0. The value is saved only when player data already
            // holds this build under its cake key, Uid and Id.
            if (recordTime <= 0)
            {
                recordTime = 0;
            }

            if (SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildContainKey(SingletonGeneric<GameDataBase>
                .Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid) && SingletonGeneric<PlayerDataManager>
                .Instance.PlayerBuildContainNum(SingletonGeneric<GameDataBase>.Instance.Data
                    .ResourceFactoryDicDB[uid][0].CakeUID, Uid, Id))
            {
                SingletonGeneric<PlayerDataManager>.Instance.PlayerSetFactoryTime(
                    SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid, Id,
                    recordTime);
            }
        }
    }

    public int GetTime => SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].GenTime;

    /// <summary>
    /// Heart factory level through GetHeartMul, so at least 1, plus the player's level bonus.
    /// </summary>
    private float AddGenAmountMul =>
        GetHeartMul(
            SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartFactoryLevel(
                SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid, Id)) +
        SingletonGeneric<PlayerDataManager>.Instance.PlayerLevelHeartBouns();


    private void Awake()
    {
        // Starts hidden; InitBuild is not run against this object, so it still runs while the
        // object is inactive.
        gameObject.SetActive(false);
        Timing.RunCoroutine(InitBuild());
    }

    protected override void Start()
    {
        SingletonGeneric<PlayerDataManager>.Instance.heartSpeedBuffEvent.AddListener(HeartSpeedUpBuffEvent, false);
        // The model's first child is taken as the buff effect.
        buffEffects = modelObject.transform.GetChild(0).gameObject;
    }

    private void OnDestroy()
    {
        if (SingletonGeneric<PlayerDataManager>.Instance != null)
        {
            SingletonGeneric<PlayerDataManager>.Instance.heartSpeedBuffEvent.RemoveListener(HeartSpeedUpBuffEvent);
            SingletonGeneric<PlayerDataManager>.Instance.loadEnd.RemoveListener(InitStart);
        }

        isDestroy = true;
        // Kills the coroutines run against this game object, which is how GemLoopCheck starts
        // GenItemLoop.
        Timing.KillCoroutines(gameObject);
    }

    protected override void OnEnable()
    {
        anim.Play();

        Timing.RunCoroutine(EffectCheck());
    }

    private IEnumerator<float> EffectCheck()
    {
        // When the object is enabled for the first time, Start has not yet assigned buffEffects;
        // waiting a frame lets it run first, and the null check covers the remaining case.
        yield return Timing.WaitForOneFrame;
        
        if (buffEffects != null)
        {
            buffEffects.SetActive(SingletonGeneric<PlayerDataManager>.Instance.IsStartHeartBuff);
        }
    }

    private IEnumerator<float> InitBuild()
    {
        yield return Timing.WaitForOneFrame;
        SetCol();
        // Without isInitStart nothing is initialized here. With it, InitStart runs now if player
        // data has loaded, or later from loadEnd.
        if (isInitStart && SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd == false)
        {
            SingletonGeneric<PlayerDataManager>.Instance.loadEnd.AddListener(InitStart, false);
        }
        else if (isInitStart && SingletonGeneric<PlayerDataManager>.Instance.IsDataLoadEnd == true)
        {
            InitStart();
        }

        // Dispatched in every case, even when InitStart is deferred.
        SingletonGeneric<GameManager>.Instance.heartGenChangeEvent.Dispatch();
    }

    protected override void InitStart()
    {
        // Saved build: production starts first, which still works because the loop waits a frame
        // before it reads RecordTime, so priming the timer afterwards is in time.
        if (SingletonGeneric<PlayerDataManager>.Instance.PlayerBuildContainKey(SingletonGeneric<GameDataBase>.Instance
            .Data.ResourceFactoryDicDB[uid][0].CakeUID, uid))
        {
            GemLoopCheck();
            UpdateFactoryInit();

            if (SingletonGeneric<PlayerDataManager>.Instance.loadEnd.listenerCount != 0)
            {
                // Drops the deferred subscription from InitBuild so a later loadEnd does not run
                // this again.
                SingletonGeneric<PlayerDataManager>.Instance.loadEnd.RemoveListener(InitStart);
            }
        }
        else
        {
            // New build: registers an entry with heartGenLevel and CreateType so that later
            // RecordTime saves find it, then primes the timer and starts production.
            SingletonGeneric<PlayerDataManager>.Instance.PlayerSetBuildData(
                SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid, 0, this,
                (int)heartGenLevel, CreateType);
            UpdateFactoryInit();
            GemLoopCheck();
        }

        // level takes the table's unlock level, not the production level.
        level = SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].UnlockLevel;

        ChangeLan();
    }

    protected override void ChangeLan()
    {
        BuildName = SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryName(Uid);
    }

    private void HeartSpeedUpBuffEvent(bool state)
    {
        if (buffEffects != null)
        {
            buffEffects.SetActive(state);
        }
    }

    /// <summary>
    /// Keeps the old model's transform data, destroys the model and its collider, then spawns the
    /// model for the given skin uid in the old model's place and takes its buff effect.
    /// </summary>
    public override void SetChangeSkin(int uid, bool isLoad = false)
    {
        // The parameter uid hides the field, so the new model comes from the skin's table entry.
        Transform tr = modelObject.transform;
        var pos = tr.position;
        var rot = tr.rotation;
        var par = tr.parent;
        Destroy(modelObject);
        if (col != null)
        {
            Destroy(col.gameObject);
        }

        modelObject = Instantiate(ResourceLoadManager.Load<GameObject>(SingletonGeneric<GameDataBase>.Instance
            .factoryPath + SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].ModelObj));
        modelObject.transform.SetParent(par);
        modelObject.transform.position = pos;
        modelObject.transform.rotation = rot;
        // The new model must have at least one child, since GetChild(0) throws otherwise.
        buffEffects = modelObject.transform.GetChild(0).gameObject;

        SetCol();
    }


    public void HeartResourceLevelUpEvent(ObscuredInt addlevel)
    {
        // Any purchase of more than one level is charged the ten-times price from
        // GetDecreaseMoneyMulti, whatever addlevel is; a single step pays GetDecreaseMoney. The
        // level then rises by addlevel.
        if ((int)addlevel > 1)
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseMoney(GetDecreaseMoneyMulti);
        }
        else
        {
            SingletonGeneric<PlayerDataManager>.Instance.PlayerDecreaseMoney(GetDecreaseMoney);
        }

        SingletonGeneric<PlayerDataManager>.Instance.PlayerHeartFactoryLevelUp(
            SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid, (int)addlevel);
    }

    private void MoneyCheck()
    {
    }

    public string GetGenAmountFarm(int level)
    {
        return "0";
    }

    public string GetGenAmount(int level, bool Set = true)
    {
        // Levels of 0 or below yield "0" and leave SetAmountText unchanged.
        if (level <= 0)
        {
            AmountText.Set("0");
            return AmountText.ToString();
        }

        // Base is Produce plus GenHeartMul for each level above 1: Produce 10, mul 5 and level 4
        // give 10 + 15 = 25, and main cake level 3 then doubles that twice to 100.
        FactorylevelMul.Set(SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[Uid][0].Produce
            .ToString());
        var addGenAmount =
            StringMath.MulNumString(
                SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryGenHeartMul(Uid, Id), level - 1, false);
        FactorylevelMul.Set(StringMath.AddNumString(FactorylevelMul.ToString(), addGenAmount));

        if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() > 1)
        {
            var levelMul = Mathf.Pow(2,
                SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() - 1); // 메인 케이크 2의 배수 증가
            FactorylevelMul.Set(StringMath.MulNumString(FactorylevelMul.ToString(), levelMul, false));
        }

        // Each completed evolution step multiplies by ProMul once more, so two steps with ProMul 3
        // multiply by 9.
        var evolevel = GetEvoLevel(level);
        if (evolevel <= 0)
        {
            // A "0" from BuffPercent is taken as no buff, and the unbuffed amount is kept.
            string tempAmountString =
                SingletonGeneric<GameManager>.Instance.BuffPercent(FactorylevelMul.ToString(),
                    SkillOption.GenIncreaseHeart);

            if (tempAmountString == "0")
            {
                AmountText.Set(FactorylevelMul);
            }
            else
            {
                AmountText.Set(tempAmountString);
            }
        }
        else
        {
            FactorylevelMul.Set(StringMath.MulNumString(FactorylevelMul.ToString(),
                Mathf.Pow(SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryProMul(Uid, Id), evolevel), false));
            string tempAmountString =
                SingletonGeneric<GameManager>.Instance.BuffPercent(FactorylevelMul.ToString(),
                    SkillOption.GenIncreaseHeart);
          
            if (tempAmountString != "0")
            {
                FactorylevelMul.Set(tempAmountString);
            }
            
            AmountText.Set(FactorylevelMul);
        }

        // Only calls with Set true change the payout amount. AmountText changes on every call, so
        // read it before the next one.
        if (Set == true)
        {
            SetAmountText.Set(AmountText.ToString());
        }

        return AmountText.ToString();
    }

    /// <summary>
    /// Callback form of GetGenAmount that writes its results from the BuffPercentCorutin callback
    /// and hands the amount to callback. A level of 0 or below gives "0" at once.
    /// </summary>
    public void GetGenAmountCorutine(Action<string> callback, int level, bool Set = true)
    {
        // A level of 0 or below calls callback right away. Otherwise results arrive when
        // BuffPercentCorutin calls back, which may be in a later frame.
        if (level <= 0)
        {
            AmountText.Set("0");
            callback?.Invoke(AmountText.ToString());
            return;
        }

        FactorylevelMul.Set(SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[Uid][0].Produce
            .ToString());
        var addGenAmount =
            StringMath.MulNumString(
                SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryGenHeartMul(Uid, Id), level - 1, false);
        FactorylevelMul.Set(StringMath.AddNumString(FactorylevelMul.ToString(), addGenAmount));

        if (SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() > 1)
        {
            var levelMul = Mathf.Pow(2,
                SingletonGeneric<PlayerDataManager>.Instance.GetMainCakeLevel() - 1); // 메인 케이크 2의 배수 증가
            FactorylevelMul.Set(
                StringMath.MulNumString(FactorylevelMul.ToString(), levelMul, false));
        }

        var evolevel = GetEvoLevel(level);
        if (evolevel <= 0)
        {
            // The callback reads FactorylevelMul when it runs, so any amount calculation made
            // before then changes the value it uses.
            Timing.RunCoroutine(SingletonGeneric<GameManager>.Instance.BuffPercentCorutin(FactorylevelMul.ToString(),
                SkillOption.GenIncreaseHeart,
                (result) =>
                {
                    if (result == "0")
                    {
                        AmountText.Set(FactorylevelMul);
                    }
                    else
                    {
                        AmountText.Set(result);
                    }

                    if (Set == true)
                    {
                        SetAmountText.Set(AmountText.ToString());
                    }

                    callback?.Invoke(AmountText.ToString());
                }));
        }
        else
        {
            FactorylevelMul.Set(StringMath.MulNumString(FactorylevelMul.ToString(),
                Mathf.Pow(SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryProMul(Uid, Id), evolevel), false));
            Timing.RunCoroutine(SingletonGeneric<GameManager>.Instance.BuffPercentCorutin(FactorylevelMul.ToString(),
                SkillOption.GenIncreaseHeart,
                (result) =>
                {
                    if (result != "0")
                    {
                        FactorylevelMul.Set(result);
                    }

                    AmountText.Set(FactorylevelMul);
                    if (Set == true)
                    {
                        SetAmountText.Set(AmountText.ToString());
                    }

                    callback?.Invoke(AmountText.ToString());
                }));
        }
    }


    public string GetDecreaseMoney
    {
        get
        {
            // Base price, multiplied by PriceRatio raised to the current level only above level 1:
            // price 100, ratio 1.1 and level 3 give 133.1, while levels 0 and 1 pay 100.
            var heartLevel = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartFactoryLevel(
                SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid, Id);
            string returnMoney =
                SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryLevelUpPrice(Uid, 0).ToString();
            if (heartLevel > 1)
            {
                float plusMoney =
                    SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryPriceRatio(Uid, Id);
                returnMoney =
                    StringMath.MulNumString(returnMoney, Mathf.Pow(plusMoney, (float)heartLevel),
                        false);
            }

            return returnMoney;
        }
    }

    public string GetDecreaseMoneyMulti
    {
        get
        {
            var heartLevel = SingletonGeneric<PlayerDataManager>.Instance.PlayerGetHeartFactoryLevel(
                SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[uid][0].CakeUID, Uid, Id);
            var returnMoney =
                SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryLevelUpPrice(Uid, 0).ToString();

            var plusMoney =
                SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryPriceRatio(Uid, Id);

            // Always applies the power and then multiplies by 10: price 100, ratio 1.1 and level 1
            // give 1100.
            return StringMath.MulNumString(
                StringMath.MulNumString(returnMoney, Mathf.Pow(plusMoney, (float)heartLevel), false), 10d,
                false);
        }
    }

    public float BuildGenTime
    {
        get
        {
            var genSpeed =
                SingletonGeneric<GameManager>.Instance.BuffPercent(
                    SkillOption.GenSpeedIncreaseHeart);

            var time = 0f;
            // genSpeed is read as a percent of base speed: GenTime 10 with genSpeed 200 gives 5
            // seconds, with 50 gives 20, and 0 leaves GenTime unchanged.
            if (genSpeed != 0)
            {
                time = SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[Uid][0].GenTime /
                       (float)(genSpeed * 0.01);
            }
            else
            {
                time = SingletonGeneric<GameDataBase>.Instance.Data.ResourceFactoryDicDB[Uid][0].GenTime;
            }

            // Keeps the interval positive, for example when GenTime is 0 or genSpeed is negative.
            if (time <= 0)
            {
                time = 0.01f;
            }

            return time;
        }
    }

    private int GetEvoLevel(int level)
    {
        // Integer division counts completed evolution steps: step 25 and level 60 give 2. The
        // table value must be nonzero.
        int evoLevel = level / SingletonGeneric<GameDataBase>.Instance.GetResourceFactoryEvoLevel(Uid, Id);
        if (evoLevel < 1)
        {
            return 0;
        }

        return evoLevel;
    }

    public ObscuredInt HeartGenLevel
    {
        get => heartGenLevel;
        private set => heartGenLevel = value;
    }

    public FastString FactorylevelMul
    {
        get => factorylevelMul;
        set => factorylevelMul = value;
    }

    public FastString AmountText
    {
        get => amountText;
        set => amountText = value;
    }

    public FastString SetAmountText
    {
        get => setAmountText;
        set => setAmountText = value;
    }


    private int GetHeartMul(int buildLevel)
    {
        // Levels of 1 or below end up as 1 and higher levels pass through unchanged, so 0 and 1
        // give 1 and 5 gives 5.
        if (buildLevel <= 1)
        {
            buildLevel--;
        }

        int levelMul = buildLevel;
        if (levelMul <= 0)
        {
            levelMul = 1;
        }

        return levelMul;
    }


    public override void UpdateFactoryGen()
    {
        // Both reset the timer to the full GenTime on the field, skipping the setter's clamp and
        // save. A fresh loop therefore pays out on its first pass whenever BuildGenTime is not
        // above GenTime.
        recordTime = GetTime;
    }

    public void UpdateFactoryInit()
    {
        recordTime = GetTime;
    }

    public void GemLoopCheck()
    {
        // Starts the loop only once, and only after the level has risen above zero.
        if ((int)heartGenLevel > 0 && isStartGemLoop == false)
        {
            isStartGemLoop = true;
            Timing.RunCoroutine(GenItemLoop(), Segment.Update, gameObject);
        }
    }

    public void SetHeartGenLevel(ObscuredInt level)
    {
        // Raising the level from 0 starts production; setting it back to 0 only pauses the running
        // loop.
        HeartGenLevel = level;
        GemLoopCheck();
    }


    public bool GetItem()
    {
        // Pays SetAmountText, the amount from the last GetGenAmount call made with Set true.
        if (isDestroy == true)
        {
            return false;
        }

        SingletonGeneric<PlayerDataManager>.Instance.PlayerAddMoney(
            SetAmountText.ToString());
        MoneyCheck();
        
        return true;
    }

    public void LoadTime(float time)
    {
    }

    public void GenUI()
    {
        //ui 생성
        buildUI = LeanPool.Spawn(SingletonGeneric<GameManager>.Instance.resourceItemPrefab).GetComponent<ResourceUIItem>();
        // LeanPool can return a reused instance, so it is reparented into the grid and its scale
        // and position are reset.
        buildUI.transform.SetParent(SingletonGeneric<GameManager>.Instance.resourceGrid);
        buildUI.transform.localScale = Vector3.one;
        buildUI.transform.localPosition = Vector3.zero;
        buildUI.resourceBuildData = this;
        buildUI.RefreshUI();
    }

    public void SetResourceAmoumt(bool setNextEffect = true)
    {
        // buildUI must already exist, so GenUI has to run first.
        GetGenAmount(HeartGenLevel, true);

        //리프레쉬해줌
        buildUI.GenAmountRefresh();


        if (setNextEffect == true)
        {
            //다음 추가 효율 세팅
            nextEffect.Set(
                SingletonGeneric<GameManager>.Instance.MoneyUnit(StringMath.SubNumString(
                    GetGenAmount(HeartGenLevel + 2, false), GetGenAmount(HeartGenLevel + 1, false))));
        }

        buildUI.NextEffectRefresh();
    }

    private IEnumerator<float> GenItemLoop()
    {
        yield return Timing.WaitForOneFrame;
        while (true)
        {
            // Each pass adds one frame's deltaTime, and every change goes through RecordTime and
            // is saved.
            if ((int)HeartGenLevel > 0)
            {
                if (RecordTime >= BuildGenTime)
                {
                    // The timer resets before the one-frame wait, and no time is added on the pass
                    // that pays out.
                    RecordTime = 0f;
                    yield return Timing.WaitForOneFrame;
                    GetItem();
                }
                else
                {
                    RecordTime += Time.deltaTime;
                }
            }

            yield return Timing.WaitForSeconds(0f);
        }
    }
}
