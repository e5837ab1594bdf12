// J1: the start — the policy gate, the title loading the tables and the localization, then the main scene.
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsThePolicyThenTheTitleLoadsAndOpensMain()
    {
        Host.Boot(Play.NewDataPath());
        Host.Frame();
        Assert.Contains("PolicyOKBtn", Host.Screen());

        // Without the tick, OK does nothing.
        Host.Do("click PolicyOKBtn");
        Host.Wait(0.5f);
        Assert.Null(Object.FindObjectOfType<InitGameScene>());

        Host.Do("toggle PolicyToggle on");
        Host.Do("click PolicyOKBtn");
        Host.Frame();
        var title = Object.FindObjectOfType<InitGameScene>();
        Assert.NotNull(title);
        Assert.Null(Host.Find<Toggle>("PolicyToggle"));

        // The loading bar moves with the "Title_Loading_1" text until the main scene's start ends.
        var bar = new List<float>();
        var texts = new List<string>();
        Play.Until(() => {
            bar.Add(title.loadingUI.value);
            texts.Add(title.loadingText.text);
            return GameManager.Instance != null && GameManager.Instance.IsGameStart;
        }, 60f);

        var data = GameDataBase.Instance.Data;
        Assert.True(GameDataBase.Instance.loadDataState);
        Assert.Equal(new[] { "MM1", "MM2" }, data.MainCakeDB.Keys.OrderBy(k => k));
        Assert.Equal(5, data.ResourceFactoryDicDB.Count);
        Assert.Equal(12, data.MainCakeLevelDB.Count);
        Assert.Equal(2, data.MissionCakeDB.Count);
        Assert.Equal(9, data.MissionDB.Count);

        Assert.NotEqual("Title_Loading_1", LocalizationManager.Localize("Title_Loading_1", 50));
        Assert.Contains(texts, t => t == LocalizationManager.Localize("Title_Loading_1", 100));
        Assert.Contains(bar, v => v > 0.9f && v < 1f);
        Assert.Contains(1f, bar);

        // The close clip has put the title screen away.
        Assert.DoesNotContain("LoadingText", Host.Screen());

        // The title's objects lived on into Main; the cake scene came in; the start ended.
        Assert.Same(title, InitGameScene.Instance);
        Assert.NotNull(GlobalManager.Instance);
        Assert.NotNull(GlobalAudioManager.Instance);
        Assert.NotNull(CommonAudioClip.Instance);
        Assert.NotNull(Object.FindObjectOfType<MainCakeModelInit>());
        Assert.True(PlayerDataManager.Instance.IsDataLoadEnd);
        Assert.True(PlayerDataManager.Instance.CakeLoadState);
        Assert.Equal("MM1", PlayerDataManager.Instance.GetMainCakeUID);
        Assert.Equal(1, PlayerPrefs.GetInt("PolicyCheck", 0));
    }

    [Fact]
    public void NextStartSkipsThePolicy()
    {
        var path = Play.NewDataPath();
        Play.Start(path);
        Host.Boot(path);
        Host.Frame();
        Assert.Null(Host.Find<Toggle>("PolicyToggle"));
        Play.Until(() => GameManager.Instance != null && GameManager.Instance.IsGameStart, 60f);
        Assert.True(GameDataBase.Instance.loadDataState);
    }
}
