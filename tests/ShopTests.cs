// J9: the cash shop — store purchases answer unpaid (failure shown, nothing left locked); ad items pay and cool down.
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    static CashShopItemUIObj Item(string uid)
    {
        // First throws when no active item has this uid, so the shop tab must be open before this
        // is called.
        return Object.FindObjectsOfType<CashShopItemUIObj>().First(i => i.itemUID == uid);
    }

    static void NewGameOnShop()
    {
        Play.NewGame();
        Host.Wait(3f);
        MenuTab.Open("ShopTab");
    }

    /// <summary>
    /// The state checked after each refused purchase: the indicator is hidden, and the menu and
    /// in-app flags are back off.
    /// </summary>
    static void AssertUnlocked()
    {
        Assert.False(FirebaseManager.Instance.indicator.activeSelf);
        Assert.False(GameManager.Instance.IsOnMenu);
        Assert.False(GameManager.Instance.isUseInApp);
    }

    [Fact]
    public void StoreAnswersUnpaidAndTheGameShowsIt()
    {
        NewGameOnShop();
        int gems = PlayerDataManager.Instance.PlayerGetGemAmount();

        Assert.True(Item("CS1").buyButton.Click());
        Host.Wait(1f);
        Assert.Equal(LocalizationManager.Localize("Pop_BuyFail"), UIManager.Instance.infoPopText.text);
        Assert.Equal(gems, PlayerDataManager.Instance.PlayerGetGemAmount());
        AssertUnlocked();

        // Even paid, a receipt no store key can check is refused.
        StoreStandIn.MarkPaid("보석 550개");
        // Cleared so that the check below sees the popup of this purchase and not the one left
        // from CS1.
        UIManager.Instance.infoPopText.text = "";
        Assert.True(Item("CS2").buyButton.Click());
        Host.Wait(1f);
        Assert.Equal(LocalizationManager.Localize("Pop_BuyFail"), UIManager.Instance.infoPopText.text);
        Assert.Equal(gems, PlayerDataManager.Instance.PlayerGetGemAmount());
        AssertUnlocked();
    }

    [Fact]
    public void AdItemsPayTheirRewardAndCoolDown()
    {
        NewGameOnShop();
        // Ad rows show no price: it is on the buy button they hide.
        Assert.DoesNotContain("PriceText: 0 $", Host.Screen());
        int gems = PlayerDataManager.Instance.PlayerGetGemAmount();
        int hearts = int.Parse(PlayerDataManager.Instance.PlayerGetMoney());

        Assert.True(Item("CS4").adButton.Click());
        Host.Wait(1f);
        Assert.Equal(gems + 5, PlayerDataManager.Instance.PlayerGetGemAmount());
        Assert.Equal(LocalizationManager.Localize("Ad_RewardOK"), UIManager.Instance.infoPopText.text);
        // "9 : 5x" means the cooldown has just started, a little under ten minutes.
        Assert.Matches(@"^9 : 5\d$", Item("CS4").coolTimeText.text);

        // Hearts: 120 cycles of factory 1's 5 (plus income, maybe a 50-heart pickup).
        Assert.True(Item("CS3").adButton.Click());
        Host.Wait(1f);
        // 120 cycles of 5 hearts give 600; the upper bound of 680 allows for income during the
        // wait and a possible 50-heart pickup.
        Assert.InRange(int.Parse(PlayerDataManager.Instance.PlayerGetMoney()) - hearts, 600, 680);

        // A second click while the cooldown runs is refused at once, so no wait is needed before
        // checking the popup, and the gems stay the same.
        Assert.True(Item("CS4").adButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_CoolTime"), UIManager.Instance.infoPopText.text);
        Assert.Equal(gems + 5, PlayerDataManager.Instance.PlayerGetGemAmount());

        bool alert = false;
        PlayerDataManager.Instance.AlertCheck.AddListener((type, on) => alert |= type == AlertType.GemAd && on);
        // 600 s outlasts the cooldown, so the GemAd alert turns on and the cooldown text is
        // hidden.
        Host.Wait(600f);
        Assert.True(alert);
        Assert.False(Item("CS4").coolTimeText.gameObject.activeSelf);
        gems = PlayerDataManager.Instance.PlayerGetGemAmount();
        Assert.True(Item("CS4").adButton.Click());
        Host.Wait(1f);
        Assert.Equal(gems + 5, PlayerDataManager.Instance.PlayerGetGemAmount());
    }
}
