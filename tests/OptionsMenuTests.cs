// J19 options, J20 menus and navigation, J22 debug inputs: played through the main scene's option panel, HUD and base menu.
using System.Numerics;
using Assets.SimpleLocalization;
using UnityEngine;
using Xunit;

public class OptionsMenuTests
{
    static void OpenOptions()
    {
        Host.Wait(2f);
        Host.Do("click OpenOptionButton");
        Host.Wait(0.5f);
    }

    static BigInteger Hearts()
    {
        return BigInteger.Parse(PlayerDataManager.Instance.PlayerGetMoney());
    }

    static bool Shown(string name)
    {
        var t = Host.Find<Transform>(name);
        return t != null && t.gameObject.activeInHierarchy;
    }

    [Fact]
    public void OptionsKeepSoundChangeLanguageSaveLoadCloudAndExit()
    {
        var path = Play.NewGame();
        MenuTab.Open("ResourceTab");
        OpenOptions();
        var row = Host.Find<UnityEngine.UI.Text>("NameText");
        string korean = row.text;
        Host.Do("click EnButton");
        Assert.Equal("English", LocalizationManager.Language);
        Assert.NotEqual(korean, row.text);

        Host.Do("type Bar 3");
        Host.Do("click OkB");
        Host.Do("click CloudSave");
        Host.Do("click CloudSave_Y");
        Host.Wait(1.5f);
        Assert.Equal(LocalizationManager.Localize("Pop_Save"), UIManager.Instance.infoPopText.text);
        Host.Do("type Bar 2");
        Host.Do("click OkB");
        Assert.Equal(5, PlayerDataManager.Instance.GetMainCakeLevel());
        Host.Wait(0.5f);
        Host.Do("click CloudLoad");
        Host.Do("click CloudSave_Y");
        Play.Until(() => GameManager.Instance != null && GameManager.Instance.IsGameStart && PlayerDataManager.Instance.GetMainCakeLevel() == 3);

        OpenOptions();
        Host.Do("click BgmON");
        Host.Do("slide SESlider 0.3");
        Assert.Contains("BgmText: OFF", Host.Screen());
        Play.Start(path);
        Assert.Equal(0f, GlobalAudioManager.Instance.bgmSoundVolume);
        Assert.Equal(0.3f, GlobalAudioManager.Instance.seSoundVolume);
        OpenOptions();
        Assert.Contains("BgmText: OFF", Host.Screen());

        Host.Do("click Exit");
        Assert.True(Shown("ExitPop"));
        Host.Do("click ExitNo");
        Host.Wait(0.5f);
        Assert.False(Shown("ExitPop"));
        Host.Do("click Exit");
        Host.Do("click ExitYes");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BaseMenuTabsNicknameAndBadges()
    {
        Play.NewGame();
        Host.Do("click ActiveBaseMenuButton");
        Host.Wait(0.5f);
        Assert.True(Shown("BaseMenu") && Shown("CakeLevelPanel"));
        Host.Do("click SkillTab");
        Assert.True(Shown("SkillPanel"));
        Assert.False(Shown("CakeLevelPanel"));
        Host.Do("click ActiveBaseMenuButton");
        Host.Wait(0.5f);
        Assert.False(Shown("BaseMenu"));

        OpenOptions();
        Host.Do("click NickNameButton");
        Host.Do("type NameInputUI bad name!");
        Assert.StartsWith("no button", Host.Do("click NickName/OkButton"));
        Host.Do("type NameInputUI 케이크Baker1");
        Host.Do("click NickName/OkButton");
        Assert.Equal("케이크Baker1", PlayerDataManager.Instance.Savefile.Load<string>(CommonSaveString.Name, ""));

        // Cake level 1 opens the first mini cake: its badge shows until the list is opened.
        Host.Do("type Bar 1");
        Host.Do("click OkB");
        Host.Do("click CloseOptionButton");
        Host.Wait(0.5f);
        Assert.True(Shown("MissionCakeOpenButton/MiniAlert/Badge"));
        Host.Do("click MissionCakeOpenButton");
        Assert.False(Shown("MissionCakeOpenButton/MiniAlert/Badge"));
    }

    // UIManager.UISetFade(name) only hid the previous panel, UIPrevious did nothing and UISetActive(id) never showed a
    // panel, UISetActive(name) never showed the named one: the nickname panel never opened and the main one never came back.
    [Fact]
    public void NicknamePanelFadesInAndBackReturnsToTheMainPanel()
    {
        Play.NewGame();
        OpenOptions();
        Host.Do("click NickNameButton");
        Host.Wait(0.5f);
        Assert.True(Shown("NickName"));
        Assert.False(Shown("Main"));
        Host.Do("click NickNameBack");
        Assert.True(Shown("Main"));
        Assert.False(Shown("NickName"));

        // One back press closes the nickname panel only, the next one the options.
        Host.Do("click NickNameButton");
        Host.Do("key Escape");
        Host.Wait(0.5f);
        Assert.True(Shown("Main"));
        Assert.False(Shown("NickName"));
        Assert.True(Shown("OptionPanel"));
        Host.Do("key Escape");
        Host.Wait(0.5f);
        Assert.False(Shown("OptionPanel"));

        OpenOptions();
        Host.Do("click NickNameButton");
        Host.Do("type NameInputUI Baker7");
        Host.Do("click NickName/OkButton");
        Assert.False(Shown("NickName"));

        // The back key on the main screen asks to exit.
        Assert.Equal("", Host.Do("click CloseOptionButton"));
        Host.Wait(0.5f);
        Host.Do("key Escape");
        Assert.True(Shown("ExitPop"));
    }

    // A reload (the cloud load) leaves no row of the old scene on the language's event: a change reaches only live rows.
    [Fact]
    public void LanguageChangesAfterACloudLoad()
    {
        Play.NewGame();
        OpenOptions();
        Host.Do("click CloudSave");
        Host.Do("click CloudSave_Y");
        Host.Wait(1.5f);
        uint listeners = LocalizationManager.changeEvent.listenerCount;
        Host.Do("click CloudLoad");
        Host.Do("click CloudSave_Y");
        Host.Wait(3f);
        Host.Do("click OkButton");
        OpenOptions();
        Assert.Equal(listeners, LocalizationManager.changeEvent.listenerCount);
        Assert.Equal("", Host.Do("click EnButton"));
    }

    // The cake list's back button keeps the game's own listener after the list was closed once: it sends the lists away
    // each time, so the list opens again on the choice of cakes.
    [Fact]
    public void CakeListBackButtonSendsTheListsAwayEachTime()
    {
        Play.NewGame();
        for (int i = 0; i < 3; i++) {
            Host.Do("click MissionCakeOpenButton");
            Host.Wait(0.5f);
            Assert.True(i == 0 || !GameManager.Instance.missionMiniObj.activeSelf);
            Host.Do("click MissionSelectMiniCake");
            Host.Wait(0.5f);
            Host.Do("click MissionBackButton");
            Host.Wait(1f);
        }
    }

    [Fact]
    public void DebugInputsAddHeartsAndSetCakeLevel()
    {
        Play.NewGame();
        OpenOptions();
        Host.Do("type ValueSlider 5000");
        var before = Hearts();
        Host.Do("click PlusButton");
        Assert.InRange(Hearts() - before, 5000, 5050);
        Host.Do("type ValueSlider 1000");
        before = Hearts();
        Host.Do("click MinusButton");
        Assert.InRange(before - Hearts(), 950, 1000);
        Host.Do("type Bar 4");
        Host.Do("click OkB");
        Assert.Equal(4, PlayerDataManager.Instance.GetMainCakeLevel());
    }
}
