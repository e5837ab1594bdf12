// The main scene, built in code as the inspector would have it: managers, camera, player, HUD, menus, panels and templates.
using System;
using System.Collections.Generic;
using System.Reflection;
using FancyScrollView;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    static void BuildMain()
    {
        // Built under inactive roots, then woken in scene order (managers first), as Unity loads a scene.
        var managers = Build.Obj("Managers", null, false);
        var world = Build.Obj("World", null, false);
        var canvas = Build.UI("Canvas", null, false).transform;

        var gm = Build.UI("GameManager", managers.transform).AddComponent<GameManager>();
        gm.gemTag = "Gem";
        gm.heartTag = "Heart";
        var pdm = Make<PlayerDataManager>(managers.transform, "PlayerDataManager");
        Field(pdm, "playerMoneyUID", (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)"0");
        Field(pdm, "playerGemUID", (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)"1");
        Field(pdm, "gemGemAmount", (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)5);
        Field(pdm, "gemHeartAmount", (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)10);
        pdm.saveFileName = "SaveFile.es3";
        pdm.saveCheck = "SaveCheck";
        var ui = Build.UI("UIManager", managers.transform).AddComponent<UIManager>();
        ui.uiPanelList = new UIManager.UIPanelLIST();
        ui.menuActiveColor = Color.white;
        ui.menuDeActiveColor = Color.black;
        ui.gameObject.AddComponent<UITagManager>().UITag = new UITagManager.UITagList { "Main", "NickName" };
        ui.gameObject.AddComponent<ClipSwitch>().root = canvas;
        ui.animationControl = Build.Animation(ui.gameObject,
            // The main screen as it starts: menus and HUD shown, the base menu and the cake lists away.
            ShowHide("InitTitle", new[] { "Menus", "HUD" }, "BaseMenu", "MissionCakeUI"), Show("EnableMenuAll", "Menus", "HUD"), Hide("DisableMenuAll", "Menus"),
            Show("OpenBaseMenu", "BaseMenu"), Hide("CloseBaseMenu", "BaseMenu"),
            Show("TutorialOpen", "Tutorial"), Hide("TutorialClose", "Tutorial"),
            Show("TutorialOpenMessageBox", "MessageBox"), Hide("TutorialCloseMessageBox", "MessageBox"),
            Show("OpenSkinMenu", "SkinMenu"), Show("OpenSkinMenuFast", "SkinMenu"), Hide("CloseSkinMenu", "SkinMenu"),
            // Camera mode takes the screen; closing it gives back the menus (EnableMenuAll, or StartMissionCake in a mini cake).
            ShowHide("OpenCameraMode", new[] { "CameraMode" }, "Menus"), Hide("CloseCameraMode", "CameraMode"),
            Show("OpenMissionCake", "MissionCakeUI"), Show("StartMissionCake", "MissionCakeUI", "Menus"),
            Hide("CloseMissionCake", "MissionCakeUI"), Hide("CloseMainCake", "MissionCakeUI"), Hide("CloseMainCakeUse", "MissionCakeUI"),
            Show("OpenMission", "MissionAchPanel"), Hide("CloseMission", "MissionAchPanel"),
            Show("OpenMessage", "MessagePanel"), Hide("CloseMessage", "MessagePanel"),
            Show("OpenOption", "OptionPanel"), Hide("CloseOption", "OptionPanel"), Hide("CloseDaily", "DailyReward"), Build.Clip("Empty", 0.1f),
            Build.Clip("OpenEditMenuC", 0.3f, "CancelEditMode"));
        // CakeEdit sits with the UI clips, so the edit menu's cancel clip reaches its CancelEditMode.
        var cake = ui.gameObject.AddComponent<CakeEdit>();
        Fill(cake);
        cake.storageButton.gameObject.SetActive(false);
        // Buildings and pets are picked on the default layer, the ground on its own.
        cake.editfactoryMask = cake.editObjectMask = cake.editLayer = 1;
        // Pickups lie on their own layer: picked for the item tutorial, no obstacle to the character's walk.
        int itemLayer = LayerMask.NameToLayer("Item");
        cake.editfactoryMask |= 1 << itemLayer;
        cake.editAreaMask = 1 << GroundLayer;
        cake.editLayerNum = LayerMask.NameToLayer("EditBuild");
        var fade = Build.UI("Fade", canvas);
        fade.AddComponent<CanvasGroup>();
        fade.AddComponent<Fade>();
        Make<FirebaseManager>(managers.transform, "FirebaseManager");
        Field(Make<GooglePlayGameManager>(managers.transform, "GooglePlayGameManager"), "savefileName", "CakeSave");
        Make<IapManager>(managers.transform, "IapManager");
        Make<UnityAdsManager>(managers.transform, "UnityAdsManager").gameId = "0";
        Make<FloatingTextManager>(managers.transform, "FloatingTextManager").canvas = canvas.gameObject;
        var pop = Make<PopUpUIManager>(canvas, "PopUps");
        pop.normalPopUpUI = Make<PopUpUI>(pop.transform, "PopUp", p => p.gameObject.AddComponent<CanvasGroup>());
        pop.twoSelectPopUpUI = Make<PopUpUIButton>(pop.transform, "TwoSelectPopUp", p => p.gameObject.AddComponent<CanvasGroup>());
        Field(pop.normalPopUpUI, "cg", pop.normalPopUpUI.GetComponent<CanvasGroup>());
        Field(pop.twoSelectPopUpUI, "cg", pop.twoSelectPopUpUI.GetComponent<CanvasGroup>());
        pop.twoSelectPopUpUI.gameObject.SetActive(false);
        // The notice UIManager.ShowPopup plays: shown for 1.5 s.
        var info = Build.UI("InfoPop", pop.transform, false).transform;
        ui.infoPopText = Build.Text(info, "InfoPopText");
        pop.gameObject.AddComponent<ClipSwitch>().root = pop.transform;
        var notice = Switch("skinpopOpen", "Show", 0f, "InfoPop");
        notice.AddEvent(new AnimationEvent { functionName = "Hide", stringParameter = "InfoPop", time = 1.5f });
        ui.popAnim = Build.Animation(pop.gameObject, notice);

        // The camera and the world.
        var camGo = Build.Obj("Main Camera", world.transform);
        camGo.tag = "MainCamera";
        gm.mainCamera = camGo.AddComponent<Camera>();
        gm.mainCamera.orthographic = true;
        gm.mainCamera.orthographicSize = 7f;
        var camera = camGo.AddComponent<CameraHandler>();
        camera.movePos = Build.Obj("CameraMovePos", world.transform).transform;
        camera.LimitPosList.Add(new CameraLimitInfo());
        camera.LimitPosList.Add(new CameraLimitInfo());
        // The rig looks down on the cake at 35 degrees; movePos turns with it.
        camGo.transform.rotation = Quaternion.Euler(35f, 0f, 0f);
        camera.movePos.rotation = camGo.transform.rotation;
        gm.factoryList = Factories(world.transform);
        // The first factory is placed working (inspector level 1), so a new game earns hearts from the start.
        Field(gm.factoryList[0], "heartGenLevel", (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)1);
        gm.modelGenPos = Build.Obj("ModelGenPos", world.transform).transform;
        // The camera's spot over the main cake (its scenes' CameraStartPosition); mini cakes stand apart from it.
        gm.mainCakeCameraPos = Build.Obj("MainCakeCameraPos", world.transform).transform;
        gm.mainCakeCameraPos.position = new Vector3(0f, 8f, -12f);
        gm.missionCakePos = Build.Obj("MissionCakePos", world.transform).transform;
        gm.missionCakePos.position = new Vector3(100f, 0f, 0f);
        gm.CharRoot = Build.Obj("CharRoot", world.transform);
        var player = Build.Obj("Player", gm.CharRoot.transform);
        player.tag = "Player";
        var agent = player.AddComponent<NavMeshAgent>();
        gm.playerAnim = player.AddComponent<Animator>();
        foreach (var s in new[] { "Idle", "Walk", "Intro", "Happy" }) gm.playerAnim.AddClip(s, Build.Clip(s, 1f));
        player.AddComponent<BoxCollider>();
        gm.playerChar = player.AddComponent<NavCharacter>();
        gm.playerChar.isPlayer = true;
        gm.playerChar.nav = agent;
        gm.playerChar.anim = gm.playerAnim;
        gm.playerChar.charCol = player.GetComponent<Collider>();
        gm.playerChar.moveAreaMaks = 1 << GroundLayer;
        gm.playerChar.obstacleObjectMask = 1;
        camera.lookAtTarget = player.transform;
        Bubble(player.transform, "Player");
        // The intro timeline: enabled by the story, its clip ends with the IntroAnimEnd event.
        gm.timeLineAnimator = gm.gameObject.AddComponent<Animator>();
        gm.timeLineAnimator.enabled = false;
        gm.timeLineAnimator.AddClip("Intro", Build.Clip("Intro", 4f, "IntroAnimEnd"));
        gm.timeLine = Build.Obj("TimeLine", world.transform).AddComponent<UnityEngine.Playables.PlayableDirector>();
        gm.playerPointLight = Build.Obj("PlayerPointLight", world.transform).AddComponent<Light>();
        gm.playerDictionaryLight = Build.Obj("PlayerDirectionalLight", world.transform).AddComponent<Light>();
        foreach (var f in new[] { "snowParticle", "heartEffectParticle", "heartGenEffect", "heartGenStartEffect", "heartSpeedEffect", "heartEffectF" })
            Field(gm, f, Build.Obj(Cap(f), world.transform).AddComponent<ParticleSystem>());

        // Templates the code spawns.
        gm.gemItem = Template<PlayerCakeItem>("GemItem", i => { i.gameObject.tag = "Gem"; i.gameObject.layer = itemLayer; i.gameObject.AddComponent<BoxCollider>().isTrigger = true; }).gameObject;
        gm.heartItem = Template<PlayerCakeItem>("HeartItem", i => { i.gameObject.tag = "Heart"; i.gameObject.layer = itemLayer; i.gameObject.AddComponent<BoxCollider>().isTrigger = true; }).gameObject;
        gm.itemGenEffect = Build.Obj("ItemGenEffect", null, false);
        gm.genEffect = Build.Obj("GenEffect", null, false);
        gm.clickEffects = Build.Obj("ClickEffect", null, false);
        gm.houseBaseBuildPrefab = Template<BaseBuild>("HouseBase", b => {
            b.modelParents = Build.Obj("Model", b.transform).transform;
            b.anim = Build.Animation(b.gameObject, "BuildApear");
        }).gameObject;
        // The building models (one per uid, skins too): the collider sits three levels below the BaseBuild
        // (HouseBase/Model/<model>/Body), where a press on a building looks for it.
        var data = GameDataBase.Instance.Data;
        foreach (var dic in new[] { data.HouseDicDB, data.FlowerDicDB, data.LightDecoDicDB, data.FurnitureDicDB })
            foreach (var m in dic.Values) {
                var model = Build.Obj(m.ModelObj, null, false);
                var body = Build.Obj("Body", model.transform);
                body.tag = "Build";
                body.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
                Build.Prefab(GameDataBase.Instance.housePath + m.ModelObj, model);
            }
        ui.floatingItem = Template<GenItemPopUp>("FloatingText", p => {
            p.gameObject.AddComponent<CanvasGroup>();
            p.anim = p.gameObject.AddComponent<Animator>();
            p.anim.AddClip("Pop", Build.Clip("Pop", 1f));
        }).gameObject;
        gm.resourceItemPrefab = Template<ResourceUIItem>("ResourceItem").gameObject;
        var factoryRow = gm.resourceItemPrefab.GetComponent<ResourceUIItem>();
        Field(factoryRow.levelUpButton.gameObject.AddComponent<PressCheckButton>(), "isLoop", true);
        factoryRow.levelUpButton.gameObject.AddComponent<HoldLevelUp>();
        Lock(factoryRow.unlockObj, factoryRow.unlockLevelText, factoryRow.levelUpButton);
        gm.activeSkillPrefab = Template<ActiveSkillButton>("SkillItem").gameObject;
        gm.cashShopItemPrefab = Template<CashShopItemUIObj>("CashShopItem").gameObject;
        // The price is on the buy button, which ad rows hide.
        var shopRow = gm.cashShopItemPrefab.GetComponent<CashShopItemUIObj>();
        shopRow.priceText.transform.SetParent(shopRow.buyButton.transform, false);
        gm.petItemPrefab = Template<PetShopButton>("PetItem").gameObject;
        var petRow = gm.petItemPrefab.GetComponent<PetShopButton>();
        Lock(petRow.unlockUI, petRow.unlockUILevelText, petRow.buyButton);

        // The mini-cake models the code loads from Resources: the model (first child: the camera's spot, as over the main cake),
        // its lights and the ground buildings stand on.
        foreach (var mini in GameDataBase.Instance.Data.MissionCakeDB.Values) {
            var go = Build.Obj(mini.CakeModel, null, false);
            var m = go.AddComponent<MissionCakeModel>();
            m.model = Build.Obj("Model", go.transform);
            Build.Obj("CameraTarget", m.model.transform).transform.localPosition = new Vector3(0f, 8f, -12f);
            m.mainLight = Build.Obj("MainLight", go.transform).AddComponent<Light>();
            m.floorLight = Build.Obj("FloorLight", go.transform).AddComponent<Light>();
            var ground = Build.Obj("Ground", go.transform);
            ground.layer = GroundLayer;
            ground.AddComponent<BoxCollider>().size = new Vector3(10f, 1f, 10f);
            Build.Prefab(GameDataBase.Instance.missionObjPath + mini.CakeModel, go);
        }

        // The HUD and the base menu, under the layer that DisableMenuAll / EnableMenuAll hide and show.
        var menus = Build.UI("Menus", canvas).transform;
        var hud = Build.UI("HUD", menus, false).transform;
        Make<PlayerResourceText>(hud, "Hearts", r => { r.resourceType = ResourceType.Gold; r.resourceText = r.gameObject.AddComponent<Text>(); });
        Make<PlayerResourceText>(hud, "Gems", r => { r.resourceType = ResourceType.Gem; r.resourceText = r.gameObject.AddComponent<Text>(); });
        Make<GetTotalHeartGenNum>(hud, "HeartsPerSecond", r => r.text = r.gameObject.AddComponent<Text>());
        gm.activeBaseMenuButton = Build.Button(hud, "ActiveBaseMenuButton");
        gm.openMessageButton = ControlButton(hud, "OpenMessageButton", "OpenMessage", true);
        gm.openOptionButton = ControlButton(hud, "OpenOptionButton", "OpenOption", true);
        gm.missionCakeOpenButton = ControlButton(hud, "MissionCakeOpenButton", "OpenMissionCake", true);
        // GameManager adds their listeners once: hiding the HUD must not remove them.
        foreach (var b in new[] { gm.openMessageButton, gm.openOptionButton, gm.missionCakeOpenButton }) b.isDisableEventRemove = false;
        foreach (var t in new[] { OpenMissionAch.Type.Mission, OpenMissionAch.Type.Ach }) {
            var b = ControlButton(hud, "Open" + t + "Button", "OpenMission", true);
            var open = b.gameObject.AddComponent<OpenMissionAch>();
            open.buttonType = t;
            open.UIEventButton = b;
            if (t == OpenMissionAch.Type.Mission) Alert(b.transform, AlertType.Mission);
        }
        Alert(gm.openMessageButton.transform, AlertType.Message);
        Alert(gm.missionCakeOpenButton.transform, AlertType.Mini);
        Alert(gm.missionCakeOpenButton.transform, AlertType.Main);
        Build.Button(hud, "CamButton").gameObject.AddComponent<CamButton>();
        Build.Button(hud, "EditModeButton").onClick.AddListener(cake.SetEditMode);
        Build.Button(hud, "CancelEditButton").onClick.AddListener(cake.CancelEditButtonEvent);
        Build.Button(hud, "CloseEditButton").onClick.AddListener(cake.CloseEdit);
        // The pet package offer: its button opens the offer, whose buttons buy through the store or close it.
        var package = Make<PackageItem>(hud, "PackageItem", p => {
            Field(p, "itemID", "초심자 패키지");
            Field(p, "petUID", 3);
            Field(p, "addGem", 300);
            p.gameObject.AddComponent<Image>();
            p.gameObject.AddComponent<Button>().onClick.AddListener(p.OpenPackageItem);
        });
        package.fadeUI.transform.SetParent(canvas, false);
        foreach (var t in new[] { package.petNameText, package.petDesText, package.gemText }) t.transform.SetParent(package.fadeUI.transform, false);
        package.fadeUI.GetComponent<CanvasGroup>().alpha = 0f;
        package.fadeUI.gameObject.SetActive(false);
        Build.Button(package.fadeUI.transform, "PackageBuyButton").onClick.AddListener(package.BuyOK);
        Build.Button(package.fadeUI.transform, "PackageQuitButton").onClick.AddListener(package.BuyQuit);

        // The base menu: a tab per category, each showing its panel.
        var menu = Build.UI("BaseMenu", menus, false).transform;
        gm.BaseMenu = Build.Animation(menu.gameObject, "Open", "Close");
        var panels = new Dictionary<MenuCategory, Transform>();
        foreach (MenuCategory c in Enum.GetValues(typeof(MenuCategory))) {
            var panel = Build.UI(c + "Panel", menu, false).transform;
            panels[c] = panel;
            var tab = Make<BaseMenuButtonToggle>(menu, c + "Tab", t => {
                t.gameObject.AddComponent<Image>();
                t.gameObject.AddComponent<Button>();
                t.ownCategory = c;
                t.activeObj = panel.gameObject;
                t.selectObj = Build.UI("Select", t.transform);
            });
            if (c == MenuCategory.Shop) Alert(tab.transform, AlertType.GemAd);
        }
        gm.levelUIManager = Make<CakePanelUIManager>(panels[MenuCategory.CakeLevel], "CakeLevel");
        gm.resourceGrid = Build.UI("ResourceGrid", panels[MenuCategory.Resource]).transform;
        gm.skillGrid = Build.UI("SkillGrid", panels[MenuCategory.Skill]).transform;
        gm.cashMenuShopItemGrid = Build.UI("ShopGrid", panels[MenuCategory.Shop]).transform;
        gm.petShopItemGrid = Build.UI("PetGrid", panels[MenuCategory.Pet]).transform;

        // Missions and achievements, the mailbox.
        var mission = Make<MissionAchiveUIManager>(canvas, "MissionAchPanel", m => {
            m.missionPanel = Build.UI("MissionPanel", m.transform);
            m.missionContens = Build.UI("MissionContents", m.missionPanel.transform).transform;
            m.achPanel = Build.UI("AchPanel", m.transform, false);
            m.AchContens = Build.UI("AchContents", m.achPanel.transform).transform;
            m.contentNodePrefab = Template<MissionAchNode>("MissionAchNode").gameObject;
            m.rewardPrefab = Template<RewardNode>("RewardNode").gameObject;
        });
        ControlButton(mission.transform, "CloseMissionButton", "CloseMission");
        mission.gameObject.SetActive(false);
        gm.missionAchManager = mission;
        var message = Build.UI("MessagePanel", canvas, false).transform;
        gm.messageGrid = Build.UI("MessageGrid", message).transform;
        gm.getMessageAllButton = Build.Button(message, "GetMessageAllButton");
        gm.messageList = new List<MissionAchNode>();
        ControlButton(message, "CloseMessageButton", "CloseMessage");

        // The mini-cake and main-cake lists.
        var missionUI = Build.UI("MissionCakeUI", canvas, false).transform;
        // Show brings a list in (the code activates it); Back sends the lists away.
        missionUI.gameObject.AddComponent<ClipSwitch>().root = missionUI;
        gm.missionCakeAnim = Build.Animation(missionUI.gameObject, Build.Clip("Show", 0.3f), Hide("Back", "MiniCakes", "MainCakes"));
        gm.missionBackButton = ControlButton(missionUI, "MissionBackButton", "CloseMissionCake").GetButton;
        gm.missionSelectMainCake = Build.Button(missionUI, "MissionSelectMainCake");
        gm.missionSelectMiniCake = Build.Button(missionUI, "MissionSelectMiniCake");
        gm.exitMissionCake = Build.Button(missionUI, "ExitMissionCake");
        gm.missionCakeRewardButton = Build.Button(missionUI, "MissionCakeRewardButton");
        gm.missionCakeRewardButton.gameObject.AddComponent<CanvasGroup>();
        gm.missionCakeRewardButton.gameObject.AddComponent<CanvasGropuFadeEvent>();
        gm.missionCakeRewardText = Build.Text(missionUI, "MissionCakeRewardText");
        gm.missionCakeNameText = Build.Text(missionUI, "MissionCakeNameText");
        gm.missionCakeRewardIcon = Build.Image(missionUI, "MissionCakeRewardIcon");
        gm.missionMiniObj = Build.UI("MiniCakes", missionUI);
        gm.missionMainObj = Build.UI("MainCakes", missionUI, false);
        gm.missilnScrollView = ScrollView<MissionCakeScrollView, MissionCakeNodeUI>(gm.missionMiniObj.transform, "MiniCakeList", "MiniCakeNode");
        gm.miniScrollControl = gm.missilnScrollView.GetComponent<ScrollPositionController>();
        gm.mainCakeScrollView = ScrollView<MainCakeScrollView, MainCakeNodeUI>(gm.missionMainObj.transform, "MainCakeList", "MainCakeNode");

        // Panels opened later. The tutorial's steps [1] and [4] highlight the factory and cake-level tabs (and switch
        // to them), [2] and [5] the first factory's and the cake's level-up; [1] and [2] are looked up before they are
        // shown, so they sit active in the tutorial panel.
        var tuto = Make<TutorialManagerUI>(canvas, "Tutorial", t => {
            t.messageBoxText = Build.UI("MessageBox", t.transform).AddComponent<RedBlueGames.Tools.TextTyper.TextTyper>();
            t.messageBoxText.gameObject.AddComponent<Text>();
            t.charSprite = new Sprite[11];
            t.tutoObj = new List<GameObject>();
            for (int i = 0; i < 13; i++)
                t.tutoObj.Add(TutorialStep(t.transform, i, i == 1 || i == 2, i == 1 ? panels[MenuCategory.Resource]
                    : i == 4 ? panels[MenuCategory.CakeLevel] : null, i == 1 ? MenuCategory.Resource : MenuCategory.CakeLevel));
            Make<CanvasGropuFadeEvent>(t.tutoObj[6].transform, "Fade", p => p.gameObject.AddComponent<CanvasGroup>());
            t.tutorialTargetUI = Make<UIFollowTarget>(t.transform, "TutorialTarget");
            t.tutorialTargetUI.gameObject.SetActive(false);
        });
        tuto.gameObject.SetActive(false);
        gm.tutorialManager = tuto;
        gm.tutorialPop = Make<CanvasGropuFadeEvent>(canvas, "ItemTutorialPopUp", p => p.gameObject.AddComponent<CanvasGroup>());
        Build.Button(gm.tutorialPop.transform, "ItemTutorialClose").onClick.AddListener(gm.CloseItemTutorialMenu);
        gm.tutorialPop.gameObject.SetActive(false);
        gm.rewardPanel = Make<CanvasGropuFadeEvent>(canvas, "RewardPanel", p => p.gameObject.AddComponent<CanvasGroup>());
        gm.rewardText = Build.Text(gm.rewardPanel.transform, "RewardText");
        Build.Button(gm.rewardPanel.transform, "RewardClose").onClick.AddListener(gm.CloseTimeRewardMenu);
        gm.rewardPanel.gameObject.SetActive(false);
        // The skin menu: the buy popup holds its buttons; the cancel button answers the back key.
        gm.skinUI = Make<SkinUIManager>(canvas, "SkinMenu", s => {
            s.layoutSet = s.gameObject.AddComponent<HorizontalLayoutGroup>();
            s.skinBuyPopUp = Make<CanvasGropuFadeEvent>(s.transform, "SkinBuyPopUp", p => p.gameObject.AddComponent<CanvasGroup>());
            s.buySkin = Build.Button(s.skinBuyPopUp.transform, "BuySkin");
            s.closeBuySkin = Build.Button(s.skinBuyPopUp.transform, "CloseBuySkin");
            s.cancelSkinEdit = Build.Button(s.transform, "CancelSkinEdit");
            s.cancelSkinEdit.gameObject.AddComponent<BackButton>().isDisableEventRemove = false;
        });
        gm.aniOpenMenu = "EnableMenuAll";
        cake.skinScroll = Build.UI("SkinScroll", gm.skinUI.transform).AddComponent<LoopHorizontalScrollRect>();
        cake.skinScroll.prefab = Template<CakeSkinItemUI>("SkinItem", c => c.amountText = Build.Text(Build.UI("Amount", c.transform).transform, "AmountText")).gameObject;
        cake.skinScroll.content = Build.UI("Content", cake.skinScroll.transform).GetComponent<RectTransform>();
        gm.skinUI.gameObject.SetActive(false);
        // The capture's preview holds the picture and its download and share buttons: hidden and untouchable until a capture.
        gm.screenShotImage = Make<CamUIPanel>(canvas, "CameraMode", c => {
            c.fadeEvent = Make<CanvasGropuFadeEvent>(c.transform, "Preview", p => {
                var cg = p.GetComponent<CanvasGroup>();
                cg.alpha = 0f;
                cg.blocksRaycasts = false;
            });
            c.screenImage = Build.Image(c.fadeEvent.transform, "ScreenImage");
            c.downloadButton = Build.Button(c.fadeEvent.transform, "DownloadButton");
            c.shareButton = Build.Button(c.fadeEvent.transform, "ShareButton");
        });
        gm.screenShotImage.gameObject.SetActive(false);
        // UIManager's panels, by UI tag: 0 "Main" (the main screen's layer with the options, shown alone on leaving a mini
        // cake) and 1 the nickname panel, faded in as the main one hides, closed by the previous button (or Escape) or by a
        // good name's OK.
        var main = Build.UI("Main", canvas);
        var option = Make<UIOptionManager>(main.transform, "OptionPanel").transform;
        ControlButton(option, "CloseOptionButton", "CloseOption");
        // The exit popup's answers, wired in the inspector; the popup shows over the main screen too.
        var options = option.GetComponent<UIOptionManager>();
        ui.optionManager = options;
        options.exitPop.transform.SetParent(canvas, false);
        Build.Button(options.exitPop.transform, "ExitYes").onClick.AddListener(options.GameExitY);
        Build.Button(options.exitPop.transform, "ExitNo").onClick.AddListener(options.GameExitN);
        options.exitPop.gameObject.SetActive(false);
        Build.Slider(option, "BGMSlider").gameObject.AddComponent<BGMSlider>();
        Build.Slider(option, "SESlider").gameObject.AddComponent<SESlider>();
        foreach (LanguageList l in Enum.GetValues(typeof(LanguageList)))
            Make<LanguageChangeButton>(option, l + "Button", b => { b.gameObject.AddComponent<Image>(); b.gameObject.AddComponent<Button>(); b.languageList = l; b.isDisableEventRemove = false; });
        Build.Button(option, "ShowAchievementsButton").gameObject.AddComponent<GooglePlayShowAchive>();
        var nick = Make<NickNameUI>(canvas, "NickName");
        var nickOpen = ControlButton(option, "NickNameButton", "");
        nickOpen.uiType = UIType.Fade;
        nickOpen.uiName = "NickName";
        nickOpen.isSkipFade = true;
        nick.openUI.uiType = UIType.UISetActive;
        nick.openUI.uiName = "Main";
        nick.openUI.isActive = true;
        nick.openUI.gameObject.SetActive(false);
        var back = Build.Button(nick.transform, "NickNameBack").gameObject.AddComponent<PreviousUIButton>();
        back.isFade = back.isPopUp = true;
        foreach (var panel in new[] { main, nick.gameObject }) {
            var cg = panel.AddComponent<CanvasGroup>();
            var fader = panel.AddComponent<CanvasGropuFadeEvent>();
            Field(fader, "cg", cg);
            ui.uiPanelList.Add(new UIManager.UIInfo { obj = panel, fadeEvent = fader, Id = ui.uiPanelList.Count });
        }
        nick.gameObject.SetActive(false);
        Make<PlayerDebugHeart>(option, "DebugHeart");
        Make<PlayerDebugCakeLevel>(option, "DebugCakeLevel");
        option.gameObject.SetActive(false);
        // The daily reward popup is up at every start; OK pays the day and closes it (by its UIControlButton, which only
        // code calls: the player has no button for it).
        Make<DailyManager>(canvas, "DailyReward", d => {
            d.rewardList = new List<DailyUIInfo>();
            for (int i = 0; i < 7; i++) d.rewardList.Add(Make<DailyUIInfo>(d.transform, "Day" + (i + 1)));
            d.uiEvent = ControlButton(d.transform, "CloseDaily", "CloseDaily", true);
            d.uiEvent.GetButton.enabled = false;
        });

        Fill(gm);
        Fill(ui);
        managers.SetActive(true);
        world.SetActive(true);
        canvas.gameObject.SetActive(true);
    }

    // An object with a T, its setup, then every still-empty UI field filled with a child named after it.
    static T Make<T>(Transform parent, string name, Action<T> setup = null) where T : Component
    {
        var c = Build.UI(name, parent).AddComponent<T>();
        setup?.Invoke(c);
        Fill(c);
        return c;
    }

    // An inactive template (prefab) holding a T.
    static T Template<T>(string name, Action<T> setup = null) where T : Component
    {
        var go = Build.UI(name, null, false);
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        Fill(c);
        return c;
    }

    static void Fill(Component c)
    {
        for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsDefined(typeof(HideInInspector))
                    || f.GetValue(c) as UnityEngine.Object != null) continue;
                if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
                var name = Cap(f.Name);
                var ft = f.FieldType;
                object v = ft == typeof(Text) ? Build.Text(c.transform, name)
                    : ft == typeof(Image) ? Build.Image(c.transform, name)
                    : ft == typeof(Button) ? Build.Button(c.transform, name)
                    : ft == typeof(Slider) ? Build.Slider(c.transform, name)
                    : ft == typeof(Toggle) ? Build.Toggle(c.transform, name)
                    : ft == typeof(InputField) ? Build.Input(c.transform, name)
                    : ft == typeof(GameObject) ? Build.UI(name, c.transform)
                    : ft == typeof(Transform) || ft == typeof(RectTransform) ? Build.UI(name, c.transform).transform
                    : ft == typeof(CanvasGroup) ? (c.GetComponent<CanvasGroup>() ?? c.gameObject.AddComponent<CanvasGroup>())
                    : ft == typeof(CanvasGropuFadeEvent) ? Make<CanvasGropuFadeEvent>(c.transform, name, p => p.gameObject.AddComponent<CanvasGroup>())
                    : ft == typeof(UIControlButton) ? ControlButton(c.transform, name, "")
                    : ft == typeof(Animator) ? ScrollAnimator(c.gameObject)
                    : (object)null;
                if (v != null) f.SetValue(c, v);
            }
    }

    // A tutorial step: a highlight with its button; a tab's highlight also switches to its panel.
    static GameObject TutorialStep(Transform parent, int i, bool active, Transform panel = null, MenuCategory tab = 0)
    {
        var step = Build.UI("TutorialStep" + i, parent, active);
        var b = Build.Button(step.transform, "TutorialButton");
        if (panel != null) {
            var toggle = b.gameObject.AddComponent<BaseMenuButtonToggle>();
            toggle.ownCategory = tab;
            toggle.activeObj = panel.gameObject;
            toggle.selectObj = Build.UI("Select", b.transform);
        }
        return step;
    }

    // A badge ("!") on a button, shown while its alert is on.
    static void Alert(Transform button, AlertType type)
    {
        Make<AlertImage>(button, type + "Alert", a => {
            a.alertType = type;
            a.otherButtonClick = button.GetComponent<Button>();
            a.alertObj = Build.Text(a.transform, "Badge", "!").gameObject;
        });
    }

    // A scroll cell's animator: its "scroll" state is sampled at the cell's position.
    static Animator ScrollAnimator(GameObject go)
    {
        var a = go.AddComponent<Animator>();
        a.AddClip("scroll", Build.Clip("scroll", 1f));
        return a;
    }

    // A button playing a UI clip; close buttons also answer Escape and give the camera back.
    static UIControlButton ControlButton(Transform parent, string name, string anim, bool onlyCall = false)
    {
        var b = Build.Button(parent, name).gameObject.AddComponent<UIControlButton>();
        b.uiType = UIType.AnimationName;
        b.animationName = anim;
        b.isOnlyCall = onlyCall;
        b.isBackButton = anim.StartsWith("Close");
        b.isStopCameraScroll = !b.isBackButton;
        return b;
    }

    static TView ScrollView<TView, TCell>(Transform parent, string name, string cell) where TView : Component where TCell : Component
    {
        var go = Build.UI(name, parent);
        go.AddComponent<ScrollPositionController>();
        var view = go.AddComponent<TView>();
        Field(view, "scrollPositionController", go.GetComponent<ScrollPositionController>());
        Field(view, "cellBase", Template<TCell>(cell).gameObject);
        Field(view, "cellContainer", Build.UI("Content", go.transform).transform);
        return view;
    }

    // A speech bubble over a character: DialogueCharacter with its fading canvas group and text, lines keyed uid, uid_E, _JP, _CN.
    public static DialogueCharacter Bubble(Transform character, string uid)
    {
        var go = Build.UI("SpeechBubble", character, false);
        go.AddComponent<CanvasGroup>();
        go.AddComponent<CanvasGropuFadeEvent>();
        Build.Text(go.transform, "DialogueText");
        var d = go.AddComponent<DialogueCharacter>();
        d.messageUID = uid;
        d.messageUID_E = uid + "_E";
        d.messageUID_JP = uid + "_JP";
        d.messageUID_CN = uid + "_CN";
        go.SetActive(true);
        return d;
    }

    static string Cap(string s)
    {
        return char.ToUpperInvariant(s[0]) + s.Substring(1);
    }

    // A UI clip (0.3 s) that shows or hides named panels as it starts (what its curves do in the game).
    static AnimationClip Show(string clip, params string[] targets) { return Switch(clip, "Show", 0f, targets); }
    static AnimationClip Hide(string clip, params string[] targets) { return Switch(clip, "Hide", 0f, targets); }
    static AnimationClip ShowHide(string clip, string[] show, params string[] hide)
    {
        var c = Show(clip, show);
        foreach (var e in Hide(clip, hide).events) c.AddEvent(e);
        return c;
    }
    static AnimationClip Switch(string clip, string fn, float time, params string[] targets)
    {
        var c = Build.Clip(clip, 0.3f);
        foreach (var t in targets) c.AddEvent(new AnimationEvent { functionName = fn, stringParameter = t, time = time });
        return c;
    }

    // A row's lock overlay, its "Unlock Level N" label inside it; while shown it lies over the row's button and takes its touch.
    static void Lock(GameObject overlay, Text label, Button button)
    {
        label.transform.SetParent(overlay.transform, false);
        overlay.AddComponent<Cover>().under = button.gameObject.AddComponent<CanvasGroup>();
    }

    sealed class Cover : MonoBehaviour
    {
        public CanvasGroup under;
        void OnEnable() { under.blocksRaycasts = false; }
        void OnDisable() { under.blocksRaycasts = true; }
    }

    // The level-up button's long press, wired to its row as in the prefab (held: level up again and again).
    sealed class HoldLevelUp : MonoBehaviour
    {
        void Awake()
        {
            var press = GetComponent<PressCheckButton>();
            var row = GetComponentInParent<ResourceUIItem>();
            press.onLongPress.AddListener(row.LevelUpLoopEvent);
            press.onCancel.AddListener(row.LevelUpLoopExit);
        }
    }

    sealed class ClipSwitch : MonoBehaviour
    {
        public Transform root;
        void Show(string name) { Switch(name, true); }
        void Hide(string name) { Switch(name, false); }
        void Switch(string name, bool on)
        {
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) if (t.name == name) t.gameObject.SetActive(on);
        }
    }
}
