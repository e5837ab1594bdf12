// J2: a first start makes a new game (hearts and gems on the HUD, missions, achievements, mini cakes, the cake built, income).
using UnityEngine;
using Xunit;

public class NewGameTests
{
    [Fact]
    public void FirstStartMakesANewGame()
    {
        Play.NewGame();
        Host.Wait(3f);
        var screen = Host.Screen();
        Assert.Contains("Gems: 200", screen);
        Assert.Matches(@"Hearts: \d+", screen);

        var ach = GameManager.Instance.missionAchManager;
        Assert.Equal(5, ach.missionContens.GetComponentsInChildren<MissionAchNode>(true).Length);
        Assert.Equal(GameDataBase.Instance.Data.AchiveDB.Count, ach.AchContens.GetComponentsInChildren<MissionAchNode>(true).Length);
        Assert.Equal(2, GameManager.Instance.missilnScrollView.GetComponentsInChildren<MissionCakeNodeUI>(true).Length);
        Assert.NotNull(Object.FindObjectOfType<MainCakeModelInit>());

        var before = double.Parse(PlayerDataManager.Instance.PlayerGetMoney());
        Host.Wait(5f);
        Assert.True(double.Parse(PlayerDataManager.Instance.PlayerGetMoney()) > before);
    }
}
