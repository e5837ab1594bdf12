// Tests of the heart economy (jobs J4-J7): income, factory level-up, main cake level-up, pickups.
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests
{
    /// <summary>
    /// Both shortcuts are read again on each access, so after Play.NewGame they reach whatever
    /// instances are current at that moment.
    /// </summary>
    static PlayerDataManager Player => PlayerDataManager.Instance;
    static GameManager Game => GameManager.Instance;

    /// <summary>
    /// Looks the factory up by its Uid in Game.factoryList and returns its menu row; First throws
    /// when no factory has that uid, which fails the calling test.
    /// </summary>
    static ResourceUIItem Row(int uid)
    {
        return Game.factoryList.First(f => f.Uid == uid).buildUI;
    }

    /// <summary>
    /// Reads the label once, so callers read it only after the waits that let the UI update.
    /// </summary>
    static string Text(string path)
    {
        return Host.Find<UnityEngine.UI.Text>(path).text;
    }

    /// <summary>
    /// Each click must come back as "" from Host.Do, and the half-second waits let the menu and
    /// then the tab open before the next step.
    /// </summary>
    static void OpenMenu(string tab)
    {
        Assert.Equal("", Host.Do("click ActiveBaseMenuButton"));
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click " + tab));
        Host.Wait(0.5f);
    }

    // The notice UIManager.ShowPopup plays, while it is shown.
    static string Notice()
    {
        // Gives null when no InfoPop text is found, so a test can assert that the notice has gone.
        var t = Host.Find<UnityEngine.UI.Text>("InfoPop/InfoPopText");
        return t == null ? null : t.text;
    }

    [Fact]
    public void FactoryPaysHeartsEveryGenTimeAndHudShowsThem()
    {
        Play.NewGame();
        // Cream Mill, level 1: 5 hearts every 2 s.
        string before = Player.PlayerGetMoney();
        // Waiting for the first payout lines the test up with a payout tick, so the later waits
        // are measured from it.
        Play.Until(() => Player.PlayerGetMoney() != before, 3f);
        string paid = Player.PlayerGetMoney();
        Assert.Equal("5", StringMath.SubNumString(paid, before));
        // At 1.8 s after a payout nothing more is paid, and at 2.2 s the next 5 has come, which
        // holds the period to 2 s.
        Host.Wait(1.8f);
        Assert.Equal(paid, Player.PlayerGetMoney());
        Host.Wait(0.4f);
        Assert.Equal(StringMath.AddNumString(paid, "5"), Player.PlayerGetMoney());
        Assert.Equal(Game.MoneyUnit(Player.PlayerGetMoney()), Text("HUD/Hearts"));
        Assert.Equal(Player.PlayerGetGemAmount().ToString(), Text("HUD/Gems"));
        // Five hearts over 2 s is 2.5 per second, and the HUD is expected to show 2.
        Assert.Equal("+" + Game.MoneyUnit("2") + " /s", Text("HUD/HeartsPerSecond"));
    }

    [Fact]
    public void MoneyUnitShowsTheLeadingGroupWithItsLetter()
    {
        Play.NewGame();
        // Values under 1000 keep the trailing space but get no letter.
        Assert.Equal("999 ", Game.MoneyUnit("999"));
        // Each further group of three digits moves the letter on: 12345 gives 12.34 A, 1234567
        // gives 1.23 B, and twelve digits give C. The two decimals are the next digits as they
        // stand, so 12345 gives 12.34, not 12.35.
        Assert.Equal("12.34 A", Game.MoneyUnit("12345"));
        Assert.Equal("1.23 B", Game.MoneyUnit("1234567"));
        Assert.Equal("100.00 C", Game.MoneyUnit("100000000000"));
    }

    [Fact]
    public void FactoryPriceAndOutputFollowTheirFormulas()
    {
        Play.NewGame();
        var mill = Row(1).resourceBuildData;
        // Produce 5 + GenMul 2 per level; from level 10 times ProMul 2 per 10 levels.
        Assert.Equal("5", mill.GetGenAmount(1, false));
        // Level 3 is 5 + 2 × 2 = 9, and level 10 is (5 + 2 × 9) × 2 = 46.
        Assert.Equal("9", mill.GetGenAmount(3, false));
        Assert.Equal("46", mill.GetGenAmount(10, false));
        // Level 21 is (5 + 2 × 20) × 2 × 2 = 180, one ProMul for each ten levels reached.
        Assert.Equal("180", mill.GetGenAmount(21, false));
        // Price 10 at levels 0 and 1, then 10 * 1.15^level.
        Assert.Equal("10", mill.GetDecreaseMoney);
        Player.PlayerHeartFactoryLevelUp("MM1", 1, 2);
        Assert.Equal("15", mill.GetDecreaseMoney);
        // A main cake level doubles the output per level above 1.
        Game.MainCakeLevelUpDebug(2);
        // At cake level 2 the level-1 output of 5 doubles to 10.
        Assert.Equal("10", mill.GetGenAmount(1, false));
    }

    // The callback form hands over the same amount, and "0" at level 0.
    [Fact]
    public void CallbackFormGivesTheAmount()
    {
        Play.NewGame();
        var mill = Row(1).resourceBuildData;
        string got = null;
        // The result is read straight after the call, so the test relies on the callback running
        // before GetGenAmountCorutine returns.
        mill.GetGenAmountCorutine(r => got = r, 21, false);
        Assert.Equal("180", got);
        mill.GetGenAmountCorutine(r => got = r, 0, false);
        Assert.Equal("0", got);
    }

    [Fact]
    public void FactoryLevelUpChargesThePriceAndRaisesTheOutput()
    {
        Play.NewGame();
        OpenMenu("ResourceTab");
        var row = Row(1);
        string before = Player.PlayerGetMoney();
        row.levelUpButton.Click();
        // One frame lets the click's handler run before the balance is checked.
        Host.Frame();
        Assert.Equal(StringMath.SubNumString(before, "10"), Player.PlayerGetMoney());
        Assert.Equal("LV.2", row.nameLevelText.text);
        // Level 2 makes 5 + 2 = 7 hearts, and the interval is shown with two decimals.
        Assert.Equal(Game.MoneyUnit("7") + " / 2.00S", row.genAmountTimeText.text);

        // Holding the button levels up again and again.
        Player.PlayerAddMoney("100000");
        // The large balance means the held button never runs out of hearts, so only the hold
        // itself ends the level-ups.
        Assert.Equal("", Host.Do("press ResourceItem(Clone)/LevelUpButton"));
        Host.Wait(2f);
        Assert.Equal("", Host.Do("release ResourceItem(Clone)/LevelUpButton"));
        int held = row.resourceBuildData.HeartGenLevel;
        Assert.True(held > 5, "level after holding: " + held);
        Host.Wait(0.5f);
        // The level is unchanged half a second after release, so the repeat stops when the button
        // is let go.
        Assert.Equal(held, (int)row.resourceBuildData.HeartGenLevel);

        // Too few hearts: the notice, nothing charged.
        Player.PlayerDecreaseMoney(Player.PlayerGetMoney());
        row.levelUpButton.Click();
        Host.Frame();
        Assert.Equal("0", Player.PlayerGetMoney());
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_02"), Notice());

        // A locked row opens at its cake level and can then be bought.
        var oven = Row(2);
        // The unlock cover is up while the cake is below the oven's level.
        Assert.True(oven.unlockObj.activeSelf);
        Game.MainCakeLevelUpDebug(2);
        Player.PlayerAddMoney("1000");
        // The wait gives the row time to notice the new cake level and drop its cover.
        Host.Wait(0.5f);
        Assert.False(oven.unlockObj.activeSelf);
        oven.levelUpButton.Click();
        Host.Frame();
        // Buying a locked factory for the first time takes it from level 0 to level 1 and shows
        // its building.
        Assert.Equal(1, (int)oven.resourceBuildData.HeartGenLevel);
        Assert.True(oven.resourceBuildData.gameObject.activeInHierarchy);
    }

    // A locked row's cover takes the click until the cake reaches the row's level; its "Unlock Level N" goes with it.
    [Fact]
    public void LockedFactoryAndPetRowsCannotBeBoughtUntilTheirLevel()
    {
        Play.NewGame();
        OpenMenu("ResourceTab");
        Player.PlayerAddMoney("100000");
        int gems = Player.PlayerGetGemAmount();
        // While the cover is up the host finds no clickable LevelUpButton#2, and pressing finds
        // nothing either.
        Assert.Equal("no button LevelUpButton#2", Host.Do("click LevelUpButton#2"));
        Assert.StartsWith("nothing to press", Host.Do("press LevelUpButton#2"));
        Assert.Contains("UnlockLevelText: Unlock Level 2", Host.Screen());
        Assert.Equal("", Host.Do("click PetTab"));
        Assert.Equal("no button BuyButton#2", Host.Do("click BuyButton#2"));
        // Neither the blocked factory click nor the blocked pet click changed the level or the
        // gems.
        Assert.Equal(0, (int)Row(2).resourceBuildData.HeartGenLevel);
        Assert.Equal(gems, Player.PlayerGetGemAmount());

        // At cake level 2 the Sugar Oven and the Kitty open; the Berry Farm (level 4) stays locked.
        Game.MainCakeLevelUpDebug(2);
        Host.Wait(3f);
        Assert.DoesNotContain("Unlock Level 2", Host.Screen());
        Assert.Equal("", Host.Do("click BuyButton#2"));
        // Buying the pet costs 50 gems.
        Assert.Equal(gems - 50, Player.PlayerGetGemAmount());
        Assert.Equal("", Host.Do("click ResourceTab"));
        Assert.DoesNotContain("Unlock Level 2", Host.Screen());
        Assert.Equal("", Host.Do("click LevelUpButton#2"));
        // The level-4 row is still covered at cake level 2.
        Assert.Equal("no button LevelUpButton#3", Host.Do("click LevelUpButton#3"));
        Assert.Equal(1, (int)Row(2).resourceBuildData.HeartGenLevel);
        Assert.Equal(0, (int)Row(3).resourceBuildData.HeartGenLevel);
    }

    [Fact]
    public void CakeLevelUpChargesThePriceAndBuildsThatLevel()
    {
        Play.NewGame();
        OpenMenu("CakeLevelTab");
        Player.PlayerAddMoney("1000");
        string before = Player.PlayerGetMoney();
        // Non-factory builds are counted before the level-up, so the later count shows that a
        // building was added.
        int builds = Object.FindObjectsOfType<BaseBuild>().Count(b => !(b is ResourceBuild));
        Assert.Equal("", Host.Do("click CakeLevel/LevelUpButton"));
        Assert.Equal(1, Player.GetMainCakeLevel());
        // The first cake level costs 150 hearts.
        Assert.Equal(StringMath.SubNumString(before, "150"), Player.PlayerGetMoney());
        Host.Wait(2f);
        Assert.True(Object.FindObjectsOfType<BaseBuild>().Count(b => !(b is ResourceBuild)) > builds);

        // At the last level there is no price.
        Game.MainCakeLevelUpDebug(GameDataBase.Instance.Data.MainCakeLevelDB.Count);
        Assert.Equal("", Host.Do("click ResourceTab"));
        Assert.Equal("", Host.Do("click CakeLevelTab"));
        Host.Wait(0.5f);
        Assert.Equal("MAX", Text("CakeLevel/NextLevelText"));
        Assert.Equal("-", Text("CakeLevel/NextLevelUpPrice"));
    }

    [Fact]
    public void CharacterWalkingOntoAPickupIsPaid()
    {
        Play.NewGame();
        // Pickups appear over time, so the test waits up to 15 s for one.
        Play.Until(() => Object.FindObjectsOfType<PlayerCakeItem>().Any(), 15f);
        var item = Object.FindObjectsOfType<PlayerCakeItem>().First();
        // The kind is noted first, because gems and hearts are paid and checked differently.
        bool gem = item.type == PlayerCakeItem.ItemType.Gem;
        int gems = Player.PlayerGetGemAmount();
        string hearts = Player.PlayerGetMoney();
        // A tap on the item itself walks the character there.
        var p = Game.mainCamera.WorldToScreenPoint(item.transform.position);
        // The tap goes to the item's screen point, and Invariant formatting keeps a decimal point
        // whatever the culture.
        Host.Do(System.FormattableString.Invariant($"tap {p.x} {p.y}"));
        // The item is switched off once it has been collected.
        Play.Until(() => !item.gameObject.activeInHierarchy, 20f);
        Host.Wait(0.5f);
        if (gem) Assert.Equal(gems + 5, Player.PlayerGetGemAmount());
        // Ten times the hearts all factories make in one round (Cream Mill: 5), give or take a payout meanwhile.
        else Assert.True(StringMath.isBiggerHigh(StringMath.SubNumString(Player.PlayerGetMoney(), hearts), "50"));
        // Collecting a pickup shows an active payout popup.
        Assert.Contains(Object.FindObjectsOfType<GenItemPopUp>(), p => p.gameObject.activeInHierarchy);
    }

    [Fact]
    public void CakeBuildingsCarryTheirTableNames()
    {
        Play.NewGame();
        OpenMenu("CakeLevelTab");
        Player.PlayerAddMoney("100000");
        for (int i = 0; i < 4; i++) {
            Assert.Equal("", Host.Do("click CakeLevel/LevelUpButton"));
            // Each level-up gets 3 s so its building is in place before the next click.
            Host.Wait(3f);
        }
        Assert.Equal(4, Player.GetMainCakeLevel());
        var data = GameDataBase.Instance.Data;
        var tables = new[] { data.HouseDicDB, data.FlowerDicDB, data.LightDecoDicDB, data.FurnitureDicDB };
        var builds = Object.FindObjectsOfType<BaseBuild>().Where(b => !(b is ResourceBuild)).ToList();
        Assert.NotEmpty(builds);
        foreach (var b in builds) {
            // Each building's Uid is looked up in the first of the four tables that holds it, and
            // its BuildName must be one of that entry's Name values.
            var names = tables.First(t => t.ContainsKey(b.Uid))[b.Uid].Name.Values;
            Assert.Contains(b.BuildName, names);
        }
    }

    [Fact]
    public void CakePanelShowsTheNextLevelFromTheStart()
    {
        Play.NewGame();
        OpenMenu("CakeLevelTab");
        // A fresh game shows next level 1 as soon as the panel opens.
        Assert.Equal("1", Text("CakeLevel/NextLevelText"));
    }

    [Fact]
    public void TapAfterTheSwitchCakeNoticeIsNotSwallowed()
    {
        Play.NewGame();
        OpenMenu("CakeLevelTab");
        Game.MainCakeLevelUpDebug(5);
        Player.PlayerAddMoney("100000000");
        Host.Wait(0.5f);
        string switchCake = Assets.SimpleLocalization.LocalizationManager.Localize("Pop_LevelUp");
        // At cake level 5 a level-up click brings up the Pop_LevelUp notice.
        Assert.Equal("", Host.Do("click CakeLevel/LevelUpButton"));
        Assert.Equal(switchCake, Notice());
        Host.Wait(2f);
        Assert.Null(Notice());
        // Once the first notice has gone, a second click must bring the notice back rather than
        // being lost.
        Assert.Equal("", Host.Do("click CakeLevel/LevelUpButton"));
        Assert.Equal(switchCake, Notice());
    }

    [Fact]
    public void FactoryOfAnotherCakeIsNotSold()
    {
        Play.NewGame();
        OpenMenu("ResourceTab");
        Game.MainCakeLevelUpDebug(5);
        Player.PlayerAddMoney("100000000");
        Host.Wait(0.5f);
        // At cake level 5, Row(4) belongs to the cake that Candle_Title names through MM2.
        var fountain = Row(4);
        string before = Player.PlayerGetMoney();
        fountain.levelUpButton.Click();
        Host.Frame();
        Assert.Equal(Assets.SimpleLocalization.LocalizationManager.Localize("Candle_Title", GameDataBase.Instance.GetMainCakeName("MM2")), Notice());
        Assert.Equal(0, (int)fountain.resourceBuildData.HeartGenLevel);
        // The balance has not dropped, since it only grew through income while nothing was
        // charged.
        Assert.True(StringMath.isBiggerHigh(Player.PlayerGetMoney(), before));
    }
}
