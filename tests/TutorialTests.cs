// J21 (tutorials) and the story branch of J2, played through host/'s scenes.
using System;
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Reads GameManager.Instance on every use, so the helpers below only work once the main
    /// scene's GameManager exists.
    /// </summary>
    static TutorialManagerUI Tuto { get { return GameManager.Instance.tutorialManager; } }

    /// <summary>
    /// The line the story is currently showing, as drawn in the message box's Text component.
    /// </summary>
    static string Message()
    {
        return Tuto.messageBoxText.GetComponent<Text>().text;
    }

    /// <summary>
    /// Polls until the tutorial reports GetComplete and the box shows the localized key. Matching
    /// both means a half-typed line does not count.
    /// </summary>
    static void WaitFor(string key, float seconds = 20f)
    {
        try {
            Play.Until(() => Tuto.GetComplete && Message() == LocalizationManager.Localize(key), seconds);
        } catch (TimeoutException) {
            throw new Exception("no " + key + "; message: " + Message() + "\n" + Host.Screen());
        }
    }

    // Taps the screen (away from any building) until the story shows that message.
    static void TapTo(string key)
    {
        // Taps a corner at most ten times, one second apart, and stops as soon as the wanted line
        // is fully shown. For example, if it appears after the third tap, the loop ends with i at
        // 3.
        for (int i = 0; i < 10 && !(Tuto.GetComplete && Message() == LocalizationManager.Localize(key)); i++) {
            Host.Do("tap 5 5");
            Host.Wait(1f);
        }
        // The one-second wait passes at once if the loop succeeded; otherwise it fails with
        // WaitFor's diagnostic message instead of tapping on.
        WaitFor(key, 1f);
    }

    static void Step(int i)
    {
        // Waits until step i's object is active, then clicks the button under TutorialStep{i}.
        // Host.Do must return an empty string, or the assertion stops the test there.
        Play.Until(() => Tuto.tutoObj[i].activeInHierarchy);
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click TutorialStep" + i + "/TutorialButton"));
        Host.Wait(0.5f);
    }

    [Fact]
    public void FirstStartTellsTheStoryToTheEnd()
    {
        var path = Play.NewDataPath();
        Host.Boot(path, false);
        // The policy gate must be passed with the tick set before OK, as in the start tests.
        Host.Do("toggle PolicyToggle on");
        Host.Do("click PolicyOKBtn");
        Play.Until(() => GameManager.Instance != null && GameManager.Instance.isTutorial, 30f);
        // The first line gets 40 seconds, twice WaitFor's default.
        WaitFor("Tutorial_01", 40f);
        TapTo("Tutorial_02");
        TapTo("Tutorial_03");
        TapTo("Tutorial_04");
        Step(0);
        Step(1);
        WaitFor("Tutorial_05");
        Step(2);
        WaitFor("Tutorial_06");
        // Step 3's object must be showing before tapping on toward Tutorial_07.
        Play.Until(() => Tuto.tutoObj[3].activeInHierarchy);
        TapTo("Tutorial_07");
        // Level the first factory until it is level 3 and the cake's price is in hand.
        for (int i = 0; i < 30 && !Tuto.tutoObj[4].activeInHierarchy; i++) {
            // Clicks step 2's button up to 30 times, one second apart, until step 4's object
            // appears.
            Host.Do("click TutorialStep2/TutorialButton");
            Host.Wait(1f);
        }
        // If the loop ran out of clicks without the factory reaching level 3, the test fails here.
        Assert.True(GameManager.Instance.factoryList[0].HeartGenLevel >= 3);
        WaitFor("Tutorial_08");
        Step(4);
        WaitFor("Tutorial_09");
        Step(5);
        WaitFor("Tutorial_10");
        Assert.Equal(1, PlayerDataManager.Instance.GetMainCakeLevel());
        TapTo("Tutorial_11");
        TapTo("Tutorial_12");
        Host.Do("tap 5 5");
        // The marker points at a building; a long press on it opens its skins.
        Play.Until(() => Tuto.tutorialTargetUI.gameObject.activeSelf);
        // The marker's building is located through its collider. The centre of the collider's
        // bounds is projected to screen coordinates by the main camera.
        var c = GameManager.Instance.tutoObjPos.GetComponentInChildren<Collider>();
        var p = GameManager.Instance.mainCamera.WorldToScreenPoint(c.bounds.center);
        // The invariant format keeps '.' as the decimal mark whatever the machine's culture, so
        // the coordinates in the command read the same everywhere.
        Host.Do(FormattableString.Invariant($"hold {p.x} {p.y} 1"));
        Play.Until(() => Tuto.tutoObj[6].activeInHierarchy);
        TapTo("Tutorial_21");
        Host.Do("tap 5 5");
        // Gems are counted before steps 10 to 12, so the check at Tutorial_14 can show that those
        // steps spent some.
        int gems = PlayerDataManager.Instance.PlayerGetGemAmount();
        Step(10);
        Step(11);
        Step(12);
        WaitFor("Tutorial_14");
        Assert.True(PlayerDataManager.Instance.PlayerGetGemAmount() < gems);
        // At Tutorial_14 the game has not yet started. The following tap ends the story and starts
        // it.
        Assert.False(GameManager.Instance.IsGameStart);
        Host.Do("tap 5 5");
        Play.Until(() => GameManager.Instance.IsGameStart && !GameManager.Instance.isTutorial);
        // Finishing the story writes the tutorial achievement to achievements.txt in the game's
        // data path.
        Assert.Contains("achievement_tutorial", System.IO.File.ReadAllText(System.IO.Path.Combine(path, "achievements.txt")));
        Assert.Contains("Hearts:", Host.Screen());
        Assert.False(GameManager.Instance.BaseMenu.gameObject.activeInHierarchy);

        // Started again, the game loads the story's save and tells no story.
        Host.Wait(1f);
        // Read after a one-second wait, then compared after the restart to show that the saved gem
        // count came back unchanged.
        int gemsAfter = PlayerDataManager.Instance.PlayerGetGemAmount();
        Play.Start(path, false);
        Assert.False(GameManager.Instance.isTutorial);
        Assert.Equal(gemsAfter, PlayerDataManager.Instance.PlayerGetGemAmount());
        Assert.Equal(1, PlayerDataManager.Instance.GetMainCakeLevel());
    }

    [Fact]
    public void FirstTapOnAPickupShowsTheItemTutorialOnce()
    {
        var path = Play.NewGame();
        // A pickup may take up to 15 seconds to appear after a new game starts.
        Play.Until(() => UnityEngine.Object.FindObjectsOfType<PlayerCakeItem>().Any(), 15f);
        var item = UnityEngine.Object.FindObjectsOfType<PlayerCakeItem>().First();
        var p = GameManager.Instance.mainCamera.WorldToScreenPoint(item.transform.position);
        Host.Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
        Assert.True(GameManager.Instance.tutorialPop.gameObject.activeInHierarchy);
        // The key is set by the first tap itself, before the popup is closed.
        Assert.Equal(1, PlayerPrefs.GetInt("ItemTutorial", 0));
        Assert.Equal("", Host.Do("click ItemTutorialClose"));
        Host.Wait(1f);
        Assert.False(GameManager.Instance.tutorialPop.gameObject.activeInHierarchy);

        // The key is kept: after a restart a tap on a pickup shows nothing.
        Play.Start(path);
        Play.Until(() => UnityEngine.Object.FindObjectsOfType<PlayerCakeItem>().Any(), 15f);
        item = UnityEngine.Object.FindObjectsOfType<PlayerCakeItem>().First();
        p = GameManager.Instance.mainCamera.WorldToScreenPoint(item.transform.position);
        Host.Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
        Assert.False(GameManager.Instance.tutorialPop.gameObject.activeInHierarchy);
    }

    static MissionCakeNodeUI MiniCell(string uid)
    {
        // Searches inactive cells too. First throws if no cell has that uid.
        return GameManager.Instance.missilnScrollView.GetComponentsInChildren<MissionCakeNodeUI>(true).First(c => c.uid == uid);
    }

    [Fact]
    public void CakeLevelTenStartsTheMissionTutorial()
    {
        Play.NewGame();
        GameManager.Instance.MainCakeLevelUpDebug(6);
        Host.Wait(2f);
        Host.Do("click MissionCakeOpenButton");
        Host.Wait(0.5f);
        Host.Do("click MissionSelectMainCake");
        Host.Wait(0.5f);
        Assert.True(GameManager.Instance.mainCakeScrollView.GetComponentsInChildren<MainCakeNodeUI>(true).First(c => c.uid == "MM2").startButton.Click());
        Play.Until(() => PlayerDataManager.Instance.GetMainCakeUID == "MM2" && !GameManager.Instance.IsOpenUIAnim, 30f);
        GameManager.Instance.MainCakeLevelUpDebug(3);
        Host.Wait(2f);
        // Level 9 leaves the cake one paid level-up short of 10, the level that starts the mission
        // tutorial.
        Assert.Equal(9, PlayerDataManager.Instance.GetMainCakeLevel());

        // The sum is passed as a string of digits, enough to afford the level-up.
        PlayerDataManager.Instance.PlayerAddMoney("10000000");
        Assert.Equal("", Host.Do("click ActiveBaseMenuButton"));
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click CakeLevelTab"));
        Host.Wait(0.5f);
        Assert.Equal("", Host.Do("click CakeLevel/LevelUpButton"));
        // The level rises straight after the click, before any wait.
        Assert.Equal(10, PlayerDataManager.Instance.GetMainCakeLevel());
        Host.Wait(2f);
        Host.Do("tap 5 5");
        WaitFor("Tutorial_15");
        TapTo("Tutorial_16");
        Host.Do("tap 5 5");
        Step(7);
        WaitFor("Tutorial_17");
        Step(8);
        WaitFor("Tutorial_18");
        Host.Do("tap 5 5");
        Play.Until(() => !Tuto.gameObject.activeInHierarchy);

        // In the first mini cake, closing its first reward tells the rest and keeps the key.
        Assert.True(MiniCell("MC1").startButton.Click());
        Play.Until(() => GameManager.Instance.CurrentMissionCake != null && !GameManager.Instance.IsOpenUIAnim);
        Host.Wait(3f);
        Assert.Equal("", Host.Do("click MissionCakeRewardButton"));
        WaitFor("Tutorial_19");
        TapTo("Tutorial_20");
        // The key is still 0 while the last reward messages are showing. It is set only once the
        // story closes.
        Assert.Equal(0, PlayerPrefs.GetInt("MissionTutorial", 0));
        Host.Do("tap 5 5");
        Host.Wait(0.5f);
        Host.Do("tap 5 5");
        Play.Until(() => !Tuto.gameObject.activeInHierarchy);
        Assert.Equal(1, PlayerPrefs.GetInt("MissionTutorial", 0));
    }
}
