// Jobs J14-J16 (mini cakes, switching the main cake, skins and edit mode) played through host/'s scenes, and their faults.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CakesTests
{
    /// <summary>
    /// Finds the first mini-cake cell with this uid among the list's children, inactive ones
    /// included; First throws when none matches, so a missing cell fails the test at once.
    /// </summary>
    static MissionCakeNodeUI MiniCell(string uid)
    {
        return GameManager.Instance.missilnScrollView.GetComponentsInChildren<MissionCakeNodeUI>(true).First(c => c.uid == uid);
    }

    /// <summary>
    /// Works as MiniCell does, but on the main-cake list.
    /// </summary>
    static MainCakeNodeUI MainCell(string uid)
    {
        return GameManager.Instance.mainCakeScrollView.GetComponentsInChildren<MainCakeNodeUI>(true).First(c => c.uid == uid);
    }

    /// <summary>
    /// Picks the skin cell with this uid from the FindObjectsOfType result; First throws when none
    /// is found.
    /// </summary>
    static CakeSkinItemUI SkinCell(int uid)
    {
        return UnityEngine.Object.FindObjectsOfType<CakeSkinItemUI>().First(c => c.skinItemUID == uid);
    }

    static BaseBuild Building(int uid)
    {
        // Gives null when no such building exists, which the switch test relies on for 201; a
        // ResourceBuild with the same Uid is skipped.
        return UnityEngine.Object.FindObjectsOfType<BaseBuild>().FirstOrDefault(b => b.Uid == uid && !(b is ResourceBuild));
    }

    // Reaches the cake level through the debug tool's call, then lets the level-up settle.
    static void CakeLevel(int level)
    {
        // The debug call is given the difference from the current level. From level 1,
        // CakeLevel(6) passes 5, and a target at the current level passes 0.
        GameManager.Instance.MainCakeLevelUpDebug(level - PlayerDataManager.Instance.GetMainCakeLevel());
        Host.Wait(2f);
    }

    static void OpenMiniCake(string uid)
    {
        // Opens the cake list, then its mini-cake tab, and presses the cell's start button.
        Host.Do("click MissionCakeOpenButton");
        Host.Wait(0.5f);
        Host.Do("click MissionSelectMiniCake");
        Host.Wait(0.5f);
        // Click returns false when the button is not interactable, so a locked or hidden cell
        // fails here.
        Assert.True(MiniCell(uid).startButton.Click());
        // Waits until a mission cake is current and the UI animation has ended, so callers act on
        // a settled mini cake.
        Play.Until(() => GameManager.Instance.CurrentMissionCake != null && !GameManager.Instance.IsOpenUIAnim);
    }

    // A long press on the building, where the camera shows it.
    static void LongPress(BaseBuild b)
    {
        // Projects the centre of the building's first child collider to the screen, so the hold
        // lands on the building as drawn.
        var p = GameManager.Instance.mainCamera.WorldToScreenPoint(b.GetComponentInChildren<Collider>().bounds.center);
        // Invariant formatting writes the coordinates with a dot as the decimal separator under
        // any culture.
        Host.Do(FormattableString.Invariant($"hold {p.x} {p.y} 1"));
        Host.Wait(0.5f);
    }

    [Fact]
    public void MiniCakeIsBuiltPaysItsFirstRewardAndExits()
    {
        // The returned path is kept so the saved game can be started again at the end.
        var path = Play.NewGame();
        CakeLevel(1);
        Host.Do("click MissionCakeOpenButton");
        Host.Wait(0.5f);
        Host.Do("click MissionSelectMiniCake");
        Host.Wait(0.5f);
        // At cake level 1 the first mini cake is open and the second still locked; Trim lets
        // padding around the label pass.
        Assert.Equal("OPEN", MiniCell("MC1").buttonText.text.Trim());
        Assert.Equal("LOCK", MiniCell("MC2").buttonText.text.Trim());
        int gems = PlayerDataManager.Instance.PlayerGetGemAmount();

        Assert.True(MiniCell("MC1").startButton.Click());
        // The reward label reads X 20 once the first reward is paid, and the gem count must then
        // have risen by exactly 20.
        Play.Until(() => GameManager.Instance.missionCakeRewardText.text == "X 20");
        Assert.Equal(gems + 20, PlayerDataManager.Instance.PlayerGetGemAmount());
        // The mini cake's own buildings sit under missionCakePos, and each must be flagged as a
        // mission build.
        var builds = GameManager.Instance.missionCakePos.GetComponentsInChildren<BaseBuild>();
        Assert.Equal(new[] { 101, 201, 401 }, builds.Select(b => b.Uid).OrderBy(u => u));
        Assert.All(builds, b => Assert.True(b.isMissionBuild));
        // The mini cake stands apart: a long press there picks its own building.
        Host.Wait(3f);
        Host.Do("click MissionCakeRewardButton");
        Host.Wait(1f);
        LongPress(builds.First(b => b.Uid == 401));
        Assert.True(CakeEdit.Instance.CurrentSelectObj.isMissionBuild);
        Host.Do("click CancelSkinEdit");
        Host.Wait(1f);

        // Leaving and choosing MM1, which reads USE, clears missionCakePos, hides the back button
        // and puts the camera target back on the main cake's position.
        Host.Do("click ExitMissionCake");
        Host.Wait(1f);
        Host.Do("click MissionSelectMainCake");
        Host.Wait(0.5f);
        Assert.Equal("USE", MainCell("MM1").buttonText.text);
        Assert.True(MainCell("MM1").startButton.Click());
        Play.Until(() => GameManager.Instance.CurrentMissionCake == null && !GameManager.Instance.IsOpenUIAnim);
        Assert.Equal(0, GameManager.Instance.missionCakePos.childCount);
        Assert.False(GameManager.Instance.missionBackButton.gameObject.activeInHierarchy);
        Assert.Equal(GameManager.Instance.mainCakeCameraPos.position, CameraHandler.Instance.movePos.position);

        // Restarting from the saved path after focus loss shows whether the clear of MC1 was
        // stored.
        Host.Do("focus lost");
        Play.Start(path);
        Assert.True(PlayerDataManager.Instance.PlayerGetCakeClear("MC1"));
    }

    [Fact]
    public void MainCakeSwitchLoadsTheOtherCakeWithItsBuildings()
    {
        Play.NewGame();
        // Level 6 is needed for MM2's button to read OPEN.
        CakeLevel(6);
        Host.Do("click MissionCakeOpenButton");
        Host.Wait(0.5f);
        Host.Do("click MissionSelectMainCake");
        Host.Wait(0.5f);
        Assert.Equal("OPEN", MainCell("MM2").buttonText.text.Trim());

        Assert.True(MainCell("MM2").startButton.Click());
        // The 30f limit leaves time for the whole cake to load; MM2's buildings 111 and 211 must
        // then exist while 201 must not.
        Play.Until(() => PlayerDataManager.Instance.GetMainCakeUID == "MM2" && !GameManager.Instance.IsOpenUIAnim && Building(101) != null, 30f);
        Assert.NotNull(Building(111));
        Assert.NotNull(Building(211));
        Assert.Null(Building(201));
        Host.Do("click MissionCakeOpenButton");
        Host.Wait(0.5f);
        Host.Do("click MissionSelectMainCake");
        Host.Wait(0.5f);
        // After the switch, the chosen cake's button reads USE.
        Assert.Equal("USE", MainCell("MM2").buttonText.text);
    }

    // From a mini cake, a second tap on the other cake while the switch runs starts no second switch.
    [Fact]
    public void SecondTapDuringTheSwitchFromAMiniCakeIsIgnored()
    {
        Play.NewGame();
        CakeLevel(6);
        OpenMiniCake("MC1");
        Host.Do("click ExitMissionCake");
        Host.Wait(1f);
        Host.Do("click MissionSelectMainCake");
        Host.Wait(0.5f);
        // Counts MainCakeResetEvent calls from here on, one per switch.
        int switches = 0;
        PlayerDataManager.Instance.MainCakeResetEvent.AddListener(() => switches++);
        Assert.True(MainCell("MM2").startButton.Click());
        Play.Until(() => GameManager.Instance.CurrentMissionCake == null);
        // Its result is not asserted: the button may refuse or accept, and only the switch count
        // decides the test.
        MainCell("MM2").startButton.Click();
        Host.Wait(4f);
        Assert.Equal(1, switches);
    }

    [Fact]
    public void LongPressOpensSkinsToPreviewBuyAndCancel()
    {
        // Cake level 1 builds the Cookie Bench (401), whose skin is the Wafer Bench (402, 20 gems).
        Play.NewGame();
        CakeLevel(1);
        var bench = Building(401);
        int gems = PlayerDataManager.Instance.PlayerGetGemAmount();
        // A long press opens the skin menu, which lists 401 and its skin 402, with the equipped
        // mark on 401.
        LongPress(bench);
        Assert.True(GameManager.Instance.skinUI.gameObject.activeInHierarchy);
        Assert.Equal(new[] { 401, 402 }, UnityEngine.Object.FindObjectsOfType<CakeSkinItemUI>().Select(c => c.skinItemUID).OrderBy(u => u));
        Assert.True(SkinCell(401).equImage.activeSelf);

        // Selecting 402 swaps the bench's model on the next frame, before anything is bought.
        SkinCell(402).selectButton.Click();
        Host.Frame();
        Assert.StartsWith("furniture_402", bench.modelObject.name);
        // OK on an unowned skin opens the buy popup; buying takes 20 gems, stores 402 for MM1's
        // building 401 and closes the menu.
        Host.Do("click OkSkinEdit");
        Assert.True(GameManager.Instance.skinUI.skinBuyPopUp.gameObject.activeSelf);
        Host.Do("click BuySkin");
        Host.Wait(1f);
        Assert.Equal(gems - 20, PlayerDataManager.Instance.PlayerGetGemAmount());
        Assert.Equal(402, PlayerDataManager.Instance.PlayerBuildGetSkinUID("MM1", 401, 0));
        Assert.False(GameManager.Instance.skinUI.gameObject.activeInHierarchy);

        // On reopening, 402 is marked as equipped; previewing 401 and then cancelling must bring
        // 402 back and cost nothing.
        LongPress(bench);
        Assert.True(SkinCell(402).equImage.activeSelf);
        SkinCell(401).selectButton.Click();
        Host.Frame();
        Assert.StartsWith("furniture_401", bench.modelObject.name);
        Host.Do("click CancelSkinEdit");
        Host.Wait(1f);
        Assert.StartsWith("furniture_402", bench.modelObject.name);
        Assert.Equal(gems - 20, PlayerDataManager.Instance.PlayerGetGemAmount());

        // Edit mode is entered and left again through its own buttons.
        Host.Do("click EditModeButton");
        Assert.True(CakeEdit.Instance.IsEditMode);
        Host.Do("click CancelEditButton");
        Host.Wait(0.5f);
        Assert.False(CakeEdit.Instance.IsEditMode);
    }

    // The edit menu's cancel puts a moved building back and drops it from the edit layer; its toggle turns the collider off and on.
    [Fact]
    public void EditCancelPutsTheBuildingBack()
    {
        Play.NewGame();
        CakeLevel(1);
        var bench = Building(401);
        // Position and collider layer are recorded first, since the cancel must restore both.
        var at = bench.transform.position;
        int layer = bench.col.gameObject.layer;
        // Enters edit mode on the bench directly, without a long press.
        CakeEdit.Instance.ControlModeEditShop("", bench);
        Host.Wait(1f);
        // Moves the bench one unit along x, so the cancel has a change to undo.
        bench.transform.position += Vector3.right;
        Host.Do("click CancelEditButton");
        Host.Wait(0.5f);
        Assert.Equal(at, bench.transform.position);
        Assert.Equal(layer, bench.col.gameObject.layer);
        // Each call flips the collider object's active state, so two calls leave it as it was.
        bench.ToggleCollider();
        Assert.False(bench.col.gameObject.activeSelf);
        bench.ToggleCollider();
        Assert.True(bench.col.gameObject.activeSelf);
    }

    // Opening a mini cake plays the list's Back: the cake list does not stay over the mini cake.
    [Fact]
    public void OpeningAMiniCakeSendsTheCakeListBack()
    {
        Play.NewGame();
        CakeLevel(1);
        OpenMiniCake("MC1");
        // missionMiniObj, the cake list, must be inactive once the mini cake is open.
        Assert.False(GameManager.Instance.missionMiniObj.activeSelf);
    }

    // MC1 pays gems once; loading a cleared MC1 again must not add an income buff (only buff rewards do).
    [Fact]
    public void ClearedGemMiniCakeGivesNoIncomeBuffAfterReload()
    {
        var path = Play.NewGame();
        CakeLevel(1);
        OpenMiniCake("MC1");
        // Waits for the clear to be stored, then checks that no buff is keyed by 1 and MC1, both
        // before and after the reload.
        Play.Until(() => PlayerDataManager.Instance.PlayerGetCakeClear("MC1"));
        Assert.False(GameManager.Instance.buffList.ContainsKey(1, "MC1"));
        Host.Do("focus lost");
        Play.Start(path);
        Host.Wait(1f);
        Assert.True(PlayerDataManager.Instance.PlayerGetCakeClear("MC1"));
        Assert.False(GameManager.Instance.buffList.ContainsKey(1, "MC1"));
    }

    // After the buy popup was closed, the back key closes the skin menu again.
    [Fact]
    public void BackKeyClosesSkinMenuAfterTheBuyPopup()
    {
        Play.NewGame();
        CakeLevel(1);
        // Selects 402 and closes the buy popup without buying; Escape must then close the menu and
        // leave the bench's model at 401.
        LongPress(Building(401));
        SkinCell(402).selectButton.Click();
        Host.Do("click OkSkinEdit");
        Host.Do("click CloseBuySkin");
        Host.Wait(1f);
        Host.Do("key Escape");
        Host.Wait(1f);
        Assert.False(GameManager.Instance.skinUI.gameObject.activeInHierarchy);
        Assert.StartsWith("furniture_401", Building(401).modelObject.name);
    }
}
