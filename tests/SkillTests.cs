// J8: active skills — gems or an ad buy instant hearts, an income buff or a speed buff; cooldowns count down and resume.
using System;
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;
using Xunit;

public class SkillTests
{
    static ActiveSkillButton Skill(string uid)
    {
        return GameManager.Instance.skillList.First(s => s.SkillUID == uid);
    }

    static string NewGameOnSkills()
    {
        var path = Play.NewGame();
        Host.Wait(3f);
        MenuTab.Open("SkillTab");
        return path;
    }

    static string Popup()
    {
        return UIManager.Instance.infoPopText.text;
    }

    static int Gems()
    {
        return PlayerDataManager.Instance.PlayerGetGemAmount();
    }

    static int Hearts()
    {
        return int.Parse(PlayerDataManager.Instance.PlayerGetMoney());
    }

    [Fact]
    public void GemSkillPaysHeartsAtOnceThenCoolsDown()
    {
        NewGameOnSkills();
        int gems = Gems(), hearts = Hearts();

        Assert.True(Skill("SK1").useButton.Click());
        Host.Wait(3f);
        // 10 gems; factory 1 makes 5 a cycle, the skill pays 60 cycles at once (plus income, maybe a 50-heart pickup).
        Assert.Equal(gems - 10, Gems());
        Assert.InRange(Hearts() - hearts, 300, 380);
        Assert.Matches(@"^4 : 5\d$", Skill("SK1").useTimeText.text);

        MenuTab.Open("SkillTab");
        Assert.True(Skill("SK1").useButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_CoolTime"), Popup());
        Assert.Equal(gems - 10, Gems());

        Host.Wait(300f);
        Assert.False(Skill("SK1").useTimeText.gameObject.activeSelf);
        PlayerDataManager.Instance.PlayerAddGem(-Gems() + 5);
        Assert.True(Skill("SK1").useButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_GemCheck"), Popup());
        Assert.Equal(5, Gems());
    }

    // The skill's end lets the other skill buttons work again (the ad skill here).
    [Fact]
    public void AfterASkillTheOtherButtonsWork()
    {
        NewGameOnSkills();
        Assert.True(Skill("SK1").useButton.Click());
        Host.Wait(3f);
        Assert.False(GameManager.Instance.IsOpenUIAnim);
        Assert.True(GameManager.Instance.UIOpenConditionCheck);

        int hearts = Hearts();
        MenuTab.Open("SkillTab");
        Assert.True(Skill("SK4").adButton.Click());
        Host.Wait(3f);
        Assert.InRange(Hearts() - hearts, 150, 230);
        Assert.Matches(@"^2 : 5\d$", Skill("SK4").useTimeText.text);

        // The HUD buttons that GameManager listens to still open their panels.
        Host.Do("click ActiveBaseMenuButton");
        Host.Wait(0.5f);
        Host.Do("click OpenOptionButton");
        Assert.True(Host.Find<Transform>("OptionPanel").gameObject.activeInHierarchy);
    }

    // Income buff x2 on the factory's output for its 60 s, speed buff halves the cycle; both end on time.
    [Fact]
    public void BuffsChangeOutputAndSpeedUntilTheyEnd()
    {
        NewGameOnSkills();
        var factory = GameManager.Instance.factoryList[0];
        Assert.Equal("5", factory.SetAmountText.ToString());
        float genTime = factory.BuildGenTime;

        Assert.True(Skill("SK2").useButton.Click());
        Host.Wait(3f);
        Assert.Equal("10", factory.SetAmountText.ToString());
        Assert.Matches(@"^0 : 5\d$", Skill("SK2").useTimeText.text);

        MenuTab.Open("SkillTab");
        Assert.True(Skill("SK3").useButton.Click());
        Host.Wait(3f);
        Assert.Equal(200f, GameManager.Instance.BuffPercent(SkillOption.GenSpeedIncreaseHeart));
        Assert.Equal(genTime / 2f, factory.BuildGenTime, 3);

        Host.Wait(60f);
        Assert.Equal("5", factory.SetAmountText.ToString());
        Assert.Equal(genTime, factory.BuildGenTime, 3);
        Assert.InRange(PlayerDataManager.Instance.PlayerGetSkillCoolTime("SK3"), 530f, 540f);
    }

    // A cooldown is saved with the game: after a restart and after time away it goes on from where it was.
    [Fact]
    public void CooldownResumesAfterReloadAndTimeAway()
    {
        var path = NewGameOnSkills();
        Assert.True(Skill("SK1").useButton.Click());
        Host.Wait(10f);
        Host.Do("focus lost");
        Host.Do("quit");

        Play.Start(path);
        Host.Wait(3f);
        float left = PlayerDataManager.Instance.PlayerGetSkillCoolTime("SK1");
        Assert.InRange(left, 280f, 292f);
        Host.Wait(5f);
        Assert.InRange(PlayerDataManager.Instance.PlayerGetSkillCoolTime("SK1"), left - 6f, left - 4f);

        // Away for 100 s (no frames run on a paused device): the save time says when we left.
        Host.Do("focus lost");
        left = PlayerDataManager.Instance.PlayerGetSkillCoolTime("SK1");
        PlayerDataManager.Instance.Savefile.Save(CommonSaveString.SaveTime, DateTime.Now.AddSeconds(-100).ToString());
        Host.Do("focus back");
        Assert.InRange(PlayerDataManager.Instance.PlayerGetSkillCoolTime("SK1"), left - 102f, left - 99f);

        MenuTab.Open("SkillTab");
        Assert.True(Skill("SK1").useButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_CoolTime"), Popup());
    }
}

// Opens a base-menu tab as the player does: the menu button (a second time if a skill had hidden the open menu), then the tab.
static class MenuTab
{
    public static void Open(string tab)
    {
        for (int i = 0; i < 2 && Host.Find<UnityEngine.UI.Button>(tab) == null; i++) {
            Host.Do("click ActiveBaseMenuButton");
            Host.Wait(0.5f);
        }
        Host.Do("click " + tab);
        Host.Wait(0.5f);
    }
}
