// J3: what the player earned comes back after losing focus, quitting and starting again; time away pays.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveLoadTests
{
    // Loses focus, quits, lets the given seconds pass (the save's time moved back) and starts again on the same folder.
    static void Restart(string path, double secondsAway = 0)
    {
        // The save file is read right after these two calls, so whatever the game writes on losing
        // focus and quitting must already be on disk here.
        Host.Do("focus lost");
        Host.Do("quit");
        var file = Path.Combine(path, "SaveFile.es3");
        var save = JsonNode.Parse(File.ReadAllText(file)).AsObject();
        // SP_ST holds the save time as a date string; moving it back by secondsAway makes the next
        // start see that much time away (200 moves it 200 s earlier). With 0 the value is still
        // rewritten through DateTime.ToString, which keeps whole seconds only.
        save["SP_ST"] = DateTime.Parse(save["SP_ST"].GetValue<string>()).AddSeconds(-secondsAway).ToString();
        File.WriteAllText(file, save.ToJsonString());
        Play.Start(path);
    }

    static string[] Rows(Transform grid)
    {
        // Inactive rows are included, and each row becomes "ID=count", for example "M1=3". The
        // sort makes two lists equal whatever order the scene builds its rows in.
        return grid.GetComponentsInChildren<MissionAchNode>(true).Select(n => n.targetMission.ID + "=" + n.targetMission.CurrentCount).OrderBy(s => s).ToArray();
    }

    // Levels the main cake once through the base menu, as the player does.
    static void LevelUpCake()
    {
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click CakeLevelTab");
        Host.Do("click CakeLevel/LevelUpButton");
        Host.Wait(2f);
    }

    /// <summary>
    /// Only active objects are found, so the tab holding the buttons must be open. One frame
    /// between clicks lets each click take effect before the next one.
    /// </summary>
    static void ClickAll<T>(Func<T, Button> button) where T : Component
    {
        foreach (var c in UnityEngine.Object.FindObjectsOfType<T>()) {
            button(c).Click();
            Host.Frame();
        }
    }

    [Fact]
    public void QuitAndStartAgainBringsBackTheGame()
    {
        var path = Play.NewGame();
        // Puts one message with a far-off end time into the folder's database file; the count of 1
        // checked below shows the game took it in.
        File.WriteAllText(Path.Combine(path, "database.json"),
            "{\"Message\":{\"List\":{\"m1\":{\"UID\":\"m1\",\"MessageEndTime\":\"2099-01-01 00:00:00\",\"MessageName_E\":\"Gift\",\"MessageName_K\":\"Gift\",\"MessageName_JP\":\"Gift\",\"MessageName_CN\":\"Gift\",\"Reward_1_Type\":7,\"Reward_1_Amount\":\"5\"}}}}");
        // Sixty game seconds of income before the purchases below.
        Host.Wait(60f);
        LevelUpCake();
        Host.Do("click ResourceTab");
        // The first resource row's level-up is pressed three times; the factory level above 1
        // checked below comes from these clicks.
        for (int i = 0; i < 3; i++) Host.Do("click ResourceItem(Clone)/LevelUpButton");
        Host.Do("click PetTab");
        // A pet costs 500 hearts (as the pet tests show), so 1000 extra lets at least one purchase
        // succeed.
        PlayerDataManager.Instance.PlayerAddMoney("1000");
        ClickAll<PetShopButton>(p => p.buyButton);
        Host.Do("click SkillTab");
        ClickAll<ActiveSkillButton>(s => s.useButton);
        Host.Do("click ShopTab");
        ClickAll<CashShopItemUIObj>(c => c.adButton);
        Host.Wait(3f);
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click OpenMessageButton");
        Host.Wait(2f);

        var pdm = PlayerDataManager.Instance;
        var gm = GameManager.Instance;
        var hearts = double.Parse(pdm.PlayerGetMoney());
        var gems = pdm.PlayerGetGemAmount();
        var level = pdm.GetMainCakeLevel();
        var factory = pdm.PlayerGetHeartFactoryLevel("MM1", 1);
        var pets = gm.petShopItemList.Where(p => pdm.PlayerCharacterContainKey(p.PetUID)).Select(p => p.PetUID).ToArray();
        var skill = pdm.PlayerGetSkillCoolTime("SK1");
        var shop = pdm.PlayerGetShopItemCoolTime("CS4");
        var missions = Rows(gm.missionAchManager.missionContens);
        var achievements = Rows(gm.missionAchManager.AchContens);
        // All the values go into one string, so a failure shows every value at once. The single
        // LevelUpCake leaves the cake at level 1, and the count of 1 is the message written above.
        Assert.Equal("1 True True True True 1", level + " " + (factory > 1) + " " + (pets.Length > 0) + " " + (skill > 0) + " " + (shop > 0) + " " + gm.messageList.Count);
        Assert.Contains(missions, m => !m.EndsWith("=0"));

        // 200 s away, so an offline reward is due and its panel is expected on the next start.
        Restart(path, 200);
        pdm = PlayerDataManager.Instance;
        gm = GameManager.Instance;
        Host.Wait(1f);
        Assert.True(gm.rewardPanel.gameObject.activeSelf);
        // Host.Do answers "" when the button was found and clicked.
        Assert.Equal("", Host.Do("click RewardClose"));
        Host.Wait(1f);
        Assert.Null(Host.Find<Text>("RewardText"));
        // More hearts than before: the offline reward plus the second of play since the start.
        Assert.True(double.Parse(pdm.PlayerGetMoney()) > hearts);
        Assert.Equal(gems, pdm.PlayerGetGemAmount());
        Assert.Equal(level, pdm.GetMainCakeLevel());
        Assert.All(pets, p => Assert.True(pdm.PlayerCharacterContainKey(p)));
        // Cooldowns must have run down by at least 190 of the 200 s away, with 10 s left for
        // slack; a skill at 300 s must be at 110 s or less.
        Assert.InRange(pdm.PlayerGetSkillCoolTime("SK1"), 0f, skill - 190f);
        Assert.InRange(pdm.PlayerGetShopItemCoolTime("CS4"), 0f, shop - 190f);
        Assert.Equal(missions, Rows(gm.missionAchManager.missionContens));
        Assert.InRange(pdm.GetPlayerMissionTime(), 1f, 86400f - 60f);
        Assert.Equal(achievements, Rows(gm.missionAchManager.AchContens));
        Assert.Single(gm.messageList);
        Assert.Equal(factory, pdm.PlayerGetHeartFactoryLevel("MM1", 1));
    }

    [Fact]
    public void MailKeepsItsTitleAfterTheServerDroppedIt()
    {
        var path = Play.NewGame();
        var db = Path.Combine(path, "database.json");
        File.WriteAllText(db, "{\"Message\":{\"List\":{\"m1\":{\"UID\":\"m1\",\"MessageEndTime\":\"2099-01-01 00:00:00\",\"MessageName_E\":\"Gift\",\"MessageName_K\":\"Gift\",\"MessageName_JP\":\"Gift\",\"MessageName_CN\":\"Gift\",\"Reward_1_Type\":7,\"Reward_1_Amount\":\"5\"}}}}");
        Host.Do("click OpenMessageButton");
        Host.Wait(2f);
        // Once the file is gone, the title can come back after the restart only from the save.
        File.Delete(db);

        Restart(path);
        Assert.Equal("Gift", GameManager.Instance.messageList.Single().targetMission.GetTitleNameDic());
    }

    [Fact]
    public void AfterARestartTheNextMainCakeStillRaisesItsAlert()
    {
        var path = Play.NewGame();
        Restart(path);
        bool alert = false;
        // Registered after the restart so that it listens on the instance of this run; `|=` keeps
        // the flag set once any Main alert turned on.
        PlayerDataManager.Instance.AlertCheck.AddListener((type, on) => alert |= type == AlertType.Main && on);
        PlayerDataManager.Instance.PlayerAddMoney("99999999");
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click CakeLevelTab");
        // With 99999999 hearts each of the five level-ups is affordable, and the one-second waits
        // let each one finish before the next.
        for (int i = 0; i < 5; i++) {
            Host.Do("click CakeLevel/LevelUpButton");
            Host.Wait(1f);
        }
        Assert.Equal(5, PlayerDataManager.Instance.GetMainCakeLevel());
        Assert.True(alert);
    }

    // In the background no frame runs, so the time away is paid once, by the offline reward alone.
    [Fact]
    public void InTheBackgroundTheFactoriesEarnNothing()
    {
        Play.NewGame();
        Host.Do("focus lost");
        string hearts = PlayerDataManager.Instance.PlayerGetMoney();
        // The strings are compared exactly, so a single income tick while unfocused would fail the
        // test.
        Host.Do("wait 100");
        Assert.Equal(hearts, PlayerDataManager.Instance.PlayerGetMoney());
    }

    [Fact]
    public void ShopCooldownKeepsWhatRanDownBeforeQuitting()
    {
        var path = Play.NewGame();
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click ShopTab");
        ClickAll<CashShopItemUIObj>(c => c.adButton);
        // CS4's cooldown shows as "9 : 5x" just after use, so after 100 s about 500 s are left;
        // the range 480–505 allows for the time the restart takes.
        Host.Wait(100f);

        Restart(path);
        Assert.InRange(PlayerDataManager.Instance.PlayerGetShopItemCoolTime("CS4"), 480f, 505f);
    }

    [Fact]
    public void AFinishedAchievementSurvivesRestarts()
    {
        var path = Play.NewGame();
        var pdm = PlayerDataManager.Instance;
        pdm.PlayerAddMoney("99999999999");
        var rows = GameManager.Instance.missionAchManager.AchContens.GetComponentsInChildren<MissionAchNode>(true);
        // Ten level-ups, collecting every row's reward after each, bring A1_3 to its clear state.
        for (int i = 0; i < 10; i++) {
            pdm.MainCakeLevelUpEvent();
            Host.Wait(1f);
            foreach (var row in rows) row.GetReward();
            Host.Wait(1f);
        }
        Assert.Equal(1, rows.Single(r => r.targetMission.ID == "A1_3").targetMission.IsClear);

        // Three restarts check that the clear state survives repeated saves and loads, not only
        // the first one.
        for (int i = 0; i < 3; i++) {
            Restart(path);
            // The rows are fetched again because the restart builds new nodes; the old array
            // belongs to the scene that was closed.
            rows = GameManager.Instance.missionAchManager.AchContens.GetComponentsInChildren<MissionAchNode>(true);
            Assert.Equal(1, rows.Single(r => r.targetMission.ID == "A1_3").targetMission.IsClear);
        }
    }

    // An achievement that the save does not hold yet (one added after it was written) starts at its first step.
    [Fact]
    public void AnAchievementNewToTheSaveStartsAtItsFirstStep()
    {
        var path = Play.NewGame();
        Host.Do("focus lost");
        Host.Do("quit");
        var file = Path.Combine(path, "SaveFile.es3");
        var save = JsonNode.Parse(File.ReadAllText(file)).AsObject();
        // SP_SAS is a JSON string nested inside the save's JSON, so it is parsed a second time and
        // written back as a string.
        var achievements = JsonNode.Parse(save["SP_SAS"].GetValue<string>()).AsObject();
        achievements.Remove("A4");
        save["SP_SAS"] = achievements.ToJsonString();
        File.WriteAllText(file, save.ToJsonString());
        // The first start loads the save without A4; the restart after it checks what that run
        // saved and then loaded back.
        Play.Start(path);

        Restart(path);
        Assert.Contains("A4_1=0", Rows(GameManager.Instance.missionAchManager.AchContens));
    }

    [Fact]
    public void RestartsDoNotCopyTheBuildings()
    {
        var path = Play.NewGame();
        PlayerDataManager.Instance.PlayerAddMoney("1000");
        LevelUpCake();

        Restart(path);
        Restart(path);
        // The buildings of MM1's levels up to 1; after two restarts each must be counted exactly
        // once, and one copied on load would count 2.
        var built = GameDataBase.Instance.Data.MainCakeDB["MM1"].BuildData.Where(l => l.Key <= 1).SelectMany(l => l.Value).ToList();
        Assert.NotEmpty(built);
        Assert.All(built, b => Assert.Equal(1, PlayerDataManager.Instance.PlayerGetBuildCount("MM1", b.UID)));
    }

    [Fact]
    public void ASeenMiniCakeAlertIsNotRaisedAgainAfterARestart()
    {
        var path = Play.NewGame();
        PlayerDataManager.Instance.PlayerAddMoney("100000");
        LevelUpCake();

        Restart(path);
        bool alert = false;
        // The listener sets the flag only for a Mini alert that turns on; the first level-up
        // before the restart is the one that raised it.
        PlayerDataManager.Instance.AlertCheck.AddListener((type, on) => alert |= type == AlertType.Mini && on);
        LevelUpCake();
        Assert.Equal(2, PlayerDataManager.Instance.GetMainCakeLevel());
        Assert.False(alert);
    }
}
