// Tests of missions and achievements, the mailbox and the daily reward (jobs J11-J13), through host/'s scenes.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionMailDailyTests
{
    /// <summary>
    /// Both shortcuts are read on each use, so they follow the game that Play started last.
    /// </summary>
    static PlayerDataManager Player => PlayerDataManager.Instance;
    static MissionAchiveUIManager Panel => GameManager.Instance.missionAchManager;

    static MissionAchNode Mission(string id)
    {
        // Inactive rows are included, and the result is null when none of the rolled missions has
        // this ID.
        return Panel.missionContens.GetComponentsInChildren<MissionAchNode>(true).FirstOrDefault(n => n.targetMission.ID == id);
    }

    static MissionAchNode Achievement(string uid)
    {
        // Rows are matched on AchiveInfo.Uid because ID moves from step to step, for example from
        // A1 to A1_2.
        return Panel.AchContens.GetComponentsInChildren<MissionAchNode>(true).First(n => ((AchiveInfo)n.targetMission).Uid == uid);
    }

    // New games until the five rolled missions hold the wanted one.
    static string NewGameWith(string missionId)
    {
        // There is no cap on tries: each new game rolls the missions again, and the half-second
        // wait lets the panel fill before it is searched.
        while (true) {
            var path = Play.NewGame();
            Host.Wait(0.5f);
            if (Mission(missionId) != null) return path;
        }
    }

    static void CakeLevelUp(int times)
    {
        // The large grant covers every price asked, and only the level-up clicks are checked; the
        // second menu click closes the menu.
        Player.PlayerAddMoney("100000000");
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click CakeLevelTab");
        for (int i = 0; i < times; i++) Assert.Equal("", Host.Do("click CakeLevel/LevelUpButton"));
        Host.Do("click ActiveBaseMenuButton");
        Host.Wait(0.5f);
    }

    static string Reported(string path)
    {
        var file = Path.Combine(path, "achievements.txt");
        // Gives "" when nothing has been reported yet, so tests can compare the whole file
        // contents.
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    [Fact]
    public void MissionRowCountsProgressAndClaimAllPaysIt()
    {
        NewGameWith("M0");
        Assert.Equal("", Host.Do("click OpenMissionButton"));
        Host.Wait(0.5f);
        var row = Mission("M0");
        // Progress is shown as count / goal; M0's goal is 2, and the same 2 fills the title.
        Assert.Equal("0 / 2", row.buttonText.text);
        Assert.Contains("TitleText: " + string.Format(row.targetMission.GetTitleNameDic(), "2"), Host.Screen());
        Host.Do("click CloseMissionButton");

        CakeLevelUp(2);
        // Two cake levels meet M0's goal, so its claim button turns on before the panel is opened.
        Assert.True(row.button.interactable);
        int gems = Player.PlayerGetGemAmount();
        Assert.Equal("", Host.Do("click OpenMissionButton"));
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click AllOKButton"));
        // M0 pays 10 gems through AllOKButton.
        Assert.Equal(gems + 10, Player.PlayerGetGemAmount());
        Assert.False(row.button.interactable);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("System_Complete"), row.buttonText.text);
        Assert.Equal("", Host.Do("click AllOKButton"));
        // A second AllOKButton pays nothing, because the row is already claimed.
        Assert.Equal(gems + 10, Player.PlayerGetGemAmount());
    }

    [Fact]
    public void ClaimedAchievementStepsOnAndReportsItsOwnGoogleId()
    {
        var path = Play.NewGame();
        CakeLevelUp(3);
        int gems = Player.PlayerGetGemAmount();
        Assert.Equal("", Host.Do("click OpenAchButton"));
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click AchContents/MissionAchNode(Clone)/Button"));
        Assert.Equal(gems + 10, Player.PlayerGetGemAmount());
        Assert.Equal("A1_2", Achievement("A1").targetMission.ID);
        Host.Wait(0.5f);
        Assert.Equal("ach_cake_level_3 100\n", Reported(path));
    }

    [Fact]
    public void FinishedAllFactoryMissionIsNotClaimableAgain()
    {
        NewGameWith("M6");
        Player.PlayerAddMoney("100000");
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click ResourceTab");
        var mill = UnityEngine.Object.FindObjectsOfType<ResourceUIItem>().First(r => r.resourceBuildData.Uid == 1);
        // Nine clicks take the Cream Mill from level 1 to level 10, with 0.3 s between them to let
        // each level-up run.
        for (int i = 0; i < 9; i++) { mill.levelUpButton.Click(); Host.Wait(0.3f); }
        Host.Do("click ActiveBaseMenuButton");
        var row = Mission("M6");
        Assert.True(row.button.interactable);
        Host.Do("click OpenMissionButton");
        Host.Wait(0.5f);
        string hearts = Player.PlayerGetMoney();
        Assert.True(row.button.Click());
        // M6 pays 1000 hearts, read right after the click.
        Assert.Equal(StringMath.AddNumString(hearts, "1000"), Player.PlayerGetMoney());
        Host.Do("click CloseMissionButton");

        Host.Do("click ActiveBaseMenuButton");
        mill.levelUpButton.Click();
        Host.Wait(0.5f);
        Host.Do("click ActiveBaseMenuButton");
        Assert.False(row.button.interactable);
        // Another level-up after the claim leaves the mission claimed and not claimable again.
        Assert.Equal(MissionState.RewardGet, row.CurrentMissionState);
    }

    // The timer's reroll draws some of the old missions again: they start over, not cleared.
    [Fact]
    public void MissionsRerolledOnTheirTimerCountAfresh()
    {
        Play.NewGame();
        Host.Wait(0.5f);
        // Cutting the timer to one second left brings the reroll about a second later, within the
        // 3 s wait.
        Player.DecreaseMissionTime(Player.GetPlayerMissionTime() - 1f);
        Host.Wait(3f);
        var rows = Panel.missionContens.GetComponentsInChildren<MissionAchNode>(true);
        Assert.Equal(5, rows.Length);
        // After the reroll, each of the five rows counts from 0.
        Assert.All(rows, r => Assert.Equal(0, r.targetMission.IsClear));
    }

    static ActiveSkillButton Skill(string uid)
    {
        return GameManager.Instance.skillList.First(s => s.SkillUID == uid);
    }

    static void OpenSkills()
    {
        // The loop makes at most two tries, since the menu click can close as well as open the
        // menu; it stops once SK1's button is visible.
        for (int i = 0; i < 2 && !Skill("SK1").useButton.gameObject.activeInHierarchy; i++) {
            Host.Do("click ActiveBaseMenuButton");
            Host.Wait(0.5f);
            Host.Do("click SkillTab");
            Host.Wait(0.5f);
        }
    }

    // The debug tool in the options: raises the cake that many levels.
    static void DebugCakeLevels(int levels)
    {
        Host.Do("click OpenOptionButton");
        // The typed number goes into the Bar field, and the OkB click must come back as "".
        Host.Do("type Bar " + levels);
        Assert.Equal("", Host.Do("click OkB"));
        Host.Do("click CloseOptionButton");
        Host.Wait(0.5f);
    }

    [Fact]
    public void AchievementProgressAfterAStepIsKept()
    {
        var path = Play.NewGame();
        Host.Wait(3f);
        foreach (var uid in new[] { "SK1", "SK2", "SK3" }) {
            OpenSkills();
            // Three skills used push A3 far enough for its first step to be claimed.
            Assert.True(Skill(uid).useButton.Click());
            Host.Wait(3f);
        }
        Assert.Equal("", Host.Do("click OpenAchButton"));
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click AchContents/MissionAchNode(Clone)/Button"));
        Assert.Equal("A3_2", Achievement("A3").targetMission.ID);
        Host.Do("click CloseMissionButton");
        OpenSkills();
        // SK4 is used through its ad button, taking A3_2's count to 4.
        Assert.True(Skill("SK4").adButton.Click());
        Host.Wait(3f);
        Assert.Equal("4", Achievement("A3").targetMission.CurrentCount);
        // The game is closed as a player would leave it, then started again on the same data path.
        Host.Do("focus lost");
        Host.Do("quit");

        Play.Start(path);
        Host.Wait(1f);
        Assert.Equal("A3_2", Achievement("A3").targetMission.ID);
        // The step and its count of 4 both survive the restart.
        Assert.Equal("4", Achievement("A3").targetMission.CurrentCount);
    }

    [Fact]
    public void FinishedAchievementIsNotPaidAgainAfterReload()
    {
        var path = Play.NewGame();
        // Three jumps of 3, 3 and 4 levels reach cake level 10, with a claim after each jump.
        foreach (int levels in new[] { 3, 3, 4 }) {
            DebugCakeLevels(levels);
            Host.Do("click OpenAchButton");
            Host.Wait(0.5f);
            Assert.Equal("", Host.Do("click AchContents/MissionAchNode(Clone)/Button"));
            Host.Do("click CloseMissionButton");
        }
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("System_Complete"), Achievement("A1").buttonText.text);
        Host.Do("focus lost");
        Host.Do("quit");

        Play.Start(path);
        Host.Wait(1f);
        int gems = Player.PlayerGetGemAmount();
        Host.Do("click OpenAchButton");
        Host.Wait(0.5f);
        Host.Do("click AllOKButton");
        // After the restart AllOKButton pays no gems, so the claimed A1 is not paid a second time.
        Assert.Equal(gems, Player.PlayerGetGemAmount());
    }

    // The row shows the step it is on: title, progress, reward, and no claim before the step is done.
    static void ShowsStep(MissionAchNode row, string progress, string reward)
    {
        // The title is the step's template filled with its Type_Amount.
        Assert.Equal(string.Format(row.targetMission.GetTitleNameDic(), row.targetMission.Type_Amount), row.titleText.text);
        Assert.Equal(progress, row.buttonText.text);
        Assert.Equal(reward, row.rewardContens.GetComponentInChildren<RewardNode>(true).amountText.text);
        // The claim button stays off until the step is done.
        Assert.False(row.button.interactable);
    }

    [Fact]
    public void AchievementRowShowsItsStepAfterAClaimAndARestart()
    {
        var path = Play.NewGame();
        DebugCakeLevels(3);
        // The Cream Mill to LV.10: its chain's next step counts from the mill's level.
        Player.PlayerAddMoney("100000");
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click ResourceTab");
        for (int i = 0; i < 9; i++) { Host.Do("click LevelUpButton"); Host.Wait(0.3f); }
        Host.Do("click ActiveBaseMenuButton");
        Host.Do("click OpenAchButton");
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click AchContents/MissionAchNode(Clone)/Button"));
        Assert.Equal("", Host.Do("click AchContents/MissionAchNode(Clone)/Button"));
        // Two claims have moved A1 to a goal of 6 at level 3 and A2 to a goal of 25 with the mill
        // at 10; A2's reward is shown as a percentage.
        ShowsStep(Achievement("A1"), "3 / 6", "20");
        ShowsStep(Achievement("A2"), "10 / 25", "X 110%");
        Host.Do("focus lost");
        Host.Do("quit");

        Play.Start(path);
        Host.Wait(1f);
        // After the restart each row shows the same step, progress and reward.
        ShowsStep(Achievement("A1"), "3 / 6", "20");
        ShowsStep(Achievement("A2"), "10 / 25", "X 110%");
    }

    // The database stand-in's document with mail under Message/List.
    static void PutMail(string path, params string[] messages)
    {
        Directory.CreateDirectory(path);
        // The messages are joined with commas inside Message/List, so each entry must be a
        // complete "uid":{…} pair.
        File.WriteAllText(Path.Combine(path, "database.json"), "{\"Message\":{\"List\":{" + string.Join(",", messages) + "}}}");
    }

    static string Mail(string uid, string title, int type, string amount, DateTime end)
    {
        // The end time is written with the current culture, and the language names differ only by
        // the K, JP and CN suffixes that InLanguage matches. Reward 2's type is -1.
        return "\"" + uid + "\":{\"UID\":\"" + uid + "\",\"MessageEndTime\":\"" + end.ToString(CultureInfo.CurrentCulture) + "\","
            + "\"MessageName_E\":\"" + title + "\",\"MessageName_K\":\"" + title + " K\",\"MessageName_JP\":\"" + title + " JP\",\"MessageName_CN\":\"" + title + " CN\","
            + "\"Reward_1_Type\":" + type + ",\"Reward_1_Amount\":\"" + amount + "\",\"Reward_2_Type\":-1,\"Reward_2_Amount\":\"0\"}";
    }

    static string InLanguage(string title)
    {
        var lang = Assets.SimpleLocalization.LocalizationManager.Language;
        // Any language other than English, Korea or Japanese gets the CN title.
        return lang == GameLanguageList.English ? title : lang == GameLanguageList.Korea ? title + " K" : lang == GameLanguageList.Japanese ? title + " JP" : title + " CN";
    }

    [Fact]
    public void MailboxListsTheMailAndClaimPaysAndRemovesIt()
    {
        var path = Play.NewGame();
        Host.Wait(1f);
        Assert.Equal("", Host.Do("click OpenMessageButton"));
        // Before any mail is written, opening the mailbox ends with the menu closed and the
        // Pop_TimeCheck notice showing.
        Play.Until(() => !GameManager.Instance.IsOnMenu, 60f);
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_TimeCheck"), ui.infoPopText.text);

        // One mail still has three days to run; the other ended a day ago.
        PutMail(path, Mail("gift1", "Welcome gift", 7, "30", DateTime.Now.AddDays(3)), Mail("old", "Old gift", 7, "99", DateTime.Now.AddDays(-1)));
        Assert.Equal("", Host.Do("click OpenMessageButton"));
        Play.Until(() => Host.Screen().Contains(InLanguage("Welcome gift")), 60f);
        Host.Wait(0.2f);
        var screen = Host.Screen();
        Assert.Contains("TitleText: " + InLanguage("Welcome gift"), screen);
        // The mail that has already ended is not listed.
        Assert.DoesNotContain("Old gift", screen);
        int gems = Player.PlayerGetGemAmount();
        Assert.Equal("", Host.Do("click MessageGrid/MissionAchNode(Clone)/Button"));
        // Claiming a type-7 reward of 30 pays 30 gems, and the claimed mail leaves the list.
        Assert.Equal(gems + 30, Player.PlayerGetGemAmount());
        Assert.DoesNotContain("Welcome gift", Host.Screen());
    }

    static UIManager ui => UIManager.Instance;

    [Fact]
    public void ClaimAllPaysEveryMail()
    {
        var path = Play.NewDataPath();
        PutMail(path, Mail("a", "Gift A", 7, "10", DateTime.Now.AddDays(3)), Mail("b", "Gift B", 6, "500", DateTime.Now.AddDays(3)));
        Play.Start(path);
        Host.Wait(1f);
        Assert.Equal("", Host.Do("click OpenMessageButton"));
        Play.Until(() => Host.Screen().Contains(InLanguage("Gift B")), 60f);
        int gems = Player.PlayerGetGemAmount();
        string hearts = Player.PlayerGetMoney();
        Assert.Equal("", Host.Do("click GetMessageAllButton"));
        Assert.Equal(gems + 10, Player.PlayerGetGemAmount());
        // The type-6 reward of 500 pays hearts; the check is against the old balance plus 500
        // through StringMath.isBiggerHigh, since income can also arrive meanwhile.
        Assert.True(StringMath.isBiggerHigh(Player.PlayerGetMoney(), StringMath.AddNumString(hearts, "500")));
    }

    [Fact]
    public void MailboxOpenedWhileTheStartRefreshRunsStillOpens()
    {
        var path = Play.NewDataPath();
        PutMail(path, Mail("a", "Gift A", 7, "10", DateTime.Now.AddDays(3)));
        Play.Start(path);
        // The click comes straight after Start, with no wait, while the start refresh is still
        // running.
        Assert.Equal("", Host.Do("click OpenMessageButton"));
        Play.Until(() => Host.Screen().Contains("TitleText: " + InLanguage("Gift A")), 60f);
        Assert.Equal("", Host.Do("click CloseMessageButton"));
        // Closing must leave the game out of the menu.
        Play.Until(() => !GameManager.Instance.IsOnMenu, 60f);
    }

    static string DailyText(string path)
    {
        return Host.Find<UnityEngine.UI.Text>("DailyReward/" + path).text;
    }

    // OK, then until the popup has closed; the hearts it paid.
    static int Ok()
    {
        // int.Parse expects the balance to be a plain whole number that fits in an int.
        int before = int.Parse(Player.PlayerGetMoney());
        Assert.Equal("", Host.Do("click DailyReward/OkButton"));
        // The popup counts as closed once DailyReward can no longer be found.
        Play.Until(() => Host.Find<DailyManager>("DailyReward") == null, 60f);
        return int.Parse(Player.PlayerGetMoney()) - before;
    }

    static void Restart(string path)
    {
        Host.Do("focus lost");
        Host.Do("quit");
        Play.Start(path);
        // Returns once the new day's reward text has filled.
        Play.Until(() => DailyText("DailyRewardText") != "", 60f);
    }

    [Fact]
    public void DailyPopupShowsTheDaysAndOkPaysTodayAndKeepsTheDay()
    {
        var path = Play.NewGame();
        Host.Wait(0.5f);
        Assert.Equal("D - 1", DailyText("Day1/DayText"));
        Assert.Equal("D - 7", DailyText("Day7/DayText"));
        Assert.Equal("100", DailyText("DailyRewardText"));
        // Only OK closes the popup: its UIControlButton is no button of the player's.
        Assert.DoesNotContain("CloseDaily", Host.Screen());
        // The range allows for factory income paid while the popup closes.
        Assert.InRange(Ok(), 100, 110);
        Assert.False(GameManager.Instance.IsOnMenu);

        Restart(path);
        Assert.Equal("200", DailyText("DailyRewardText"));
        // After the restart day 1 is ticked and day 2 is not.
        Assert.True(Host.Find<DailyUIInfo>("Day1").checkUI.activeSelf);
        Assert.False(Host.Find<DailyUIInfo>("Day2").checkUI.activeSelf);
        Assert.InRange(Ok(), 200, 210);
    }

    [Fact]
    public void DailyOkTappedTwiceBeforeTheServerAnswersPaysOnce()
    {
        Play.NewGame();
        Host.Wait(0.5f);
        var ok = Host.Find<UnityEngine.UI.Button>("DailyReward/OkButton");
        int before = int.Parse(Player.PlayerGetMoney());
        ok.Click();
        ok.Click();
        Play.Until(() => Host.Find<DailyManager>("DailyReward") == null, 60f);
        // A double payout would give about 200, so a gain of 100 to 150 shows that only one payout
        // was made.
        Assert.InRange(int.Parse(Player.PlayerGetMoney()) - before, 100, 150);
    }

    [Fact]
    public void DailyGemDayPaysGems()
    {
        var path = Play.NewGame();
        Host.Wait(0.5f);
        Ok();
        Restart(path);
        Ok();
        Restart(path);
        // The third day's reward is 10 gems rather than hearts.
        Assert.Equal("10", DailyText("DailyRewardText"));
        int gems = Player.PlayerGetGemAmount();
        Ok();
        Assert.Equal(gems + 10, Player.PlayerGetGemAmount());
    }

    [Fact]
    public void AfterTheLastDayTheNextStartOffersTheFirst()
    {
        var path = Play.NewGame();
        Host.Wait(0.5f);
        for (int day = 1; day < 7; day++) {
            Ok();
            Restart(path);
        }
        // Six OKs and restarts reach day 7, which offers 50.
        Assert.Equal("50", DailyText("DailyRewardText"));
        Ok();
        Restart(path);
        // After day 7 is taken, the next start offers day 1's 100 again.
        Assert.Equal("100", DailyText("DailyRewardText"));
        Assert.InRange(Ok(), 100, 110);
    }
}
