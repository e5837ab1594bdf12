// J10: pets — bought with hearts or gems, shown in the cake scene where they wander and add their buff; owned ones toggle.
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;
using Xunit;

public class PetTests
{
    static PetShopButton Pet(int uid)
    {
        return GameManager.Instance.petShopItemList.First(p => p.PetUID == uid);
    }

    static void NewGameOnPets()
    {
        Play.NewGame();
        Host.Wait(3f);
        MenuTab.Open("PetTab");
    }

    static string Popup()
    {
        return UIManager.Instance.infoPopText.text;
    }

    [Fact]
    public void BoughtPetAppearsWandersAndRaisesIncome()
    {
        NewGameOnPets();
        var factory = GameManager.Instance.factoryList[0];
        Assert.Equal("5", factory.SetAmountText.ToString());
        Assert.Null(Host.Find<NavCharacter>("Pet_1"));

        Assert.True(Pet(1).buyButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_02"), Popup());

        PlayerDataManager.Instance.PlayerAddMoney("1000");
        string hearts = PlayerDataManager.Instance.PlayerGetMoney();
        Assert.True(Pet(1).buyButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_03"), Popup());
        Assert.Equal(StringMath.AddNumString(hearts, "-500"), PlayerDataManager.Instance.PlayerGetMoney());
        Host.Wait(2f);
        var pet = Host.Find<NavCharacter>("Pet_1");
        Assert.NotNull(pet);
        Assert.Equal("6", factory.SetAmountText.ToString());

        var at = pet.transform.position;
        Host.Wait(10f);
        Assert.NotEqual(at, pet.transform.position);

        // Owned: the button sends it to rest and back.
        Assert.Equal(" " + LocalizationManager.Localize("System_InActive"), Pet(1).petPriceText.text);
        Pet(1).buyButton.Click();
        Assert.False(pet.gameObject.activeSelf);
        Assert.Equal(0, PlayerDataManager.Instance.PlayerCharGetActiveState(1));
        Pet(1).buyButton.Click();
        Assert.True(pet.gameObject.activeSelf);

        // Buffs multiply: pet x1.2 and the income skill x2 give 5 x 2.4.
        MenuTab.Open("SkillTab");
        Assert.True(GameManager.Instance.skillList.First(s => s.SkillUID == "SK2").useButton.Click());
        Host.Wait(3f);
        Assert.Equal("12", factory.SetAmountText.ToString());
    }

    // The gem pet opens at cake level 2; the other cake's pet (open at 5) is refused on this cake.
    [Fact]
    public void GemPetAndOtherCakesPet()
    {
        NewGameOnPets();
        Assert.True(Pet(2).unlockUI.activeSelf);
        GameManager.Instance.MainCakeLevelUpDebug(2);
        Host.Wait(3f);
        Assert.False(Pet(2).unlockUI.activeSelf);
        int gems = PlayerDataManager.Instance.PlayerGetGemAmount();
        Assert.True(Pet(2).buyButton.Click());
        Assert.Equal(gems - 50, PlayerDataManager.Instance.PlayerGetGemAmount());
        GameManager.Instance.MainCakeLevelUpDebug(5);
        Host.Wait(3f);
        Assert.True(Pet(4).buyButton.Click());
        Assert.Equal(LocalizationManager.Localize("Pop_04", GameDataBase.Instance.GetCharDes(4)), Popup());
    }

    // The pet package goes through the store, which answers unpaid: failure shown, offer closed, nothing locked.
    [Fact]
    public void PackageOfferAnswersUnpaid()
    {
        Play.NewGame();
        Host.Wait(3f);
        // The offer's texts are in its popup, shown only while it is open.
        Assert.DoesNotContain("PetNameText", Host.Screen());
        Host.Do("click PackageItem");
        Host.Wait(1f);
        Assert.Contains("PetNameText", Host.Screen());
        Host.Do("click PackageBuyButton");
        Host.Wait(1f);
        Assert.Equal(LocalizationManager.Localize("Pop_BuyFail"), Popup());
        Assert.False(PlayerDataManager.Instance.PlayerCharacterContainKey(3));
        Assert.Null(Host.Find<UnityEngine.UI.Button>("PackageBuyButton"));
        Assert.DoesNotContain("PetNameText", Host.Screen());
        Assert.False(FirebaseManager.Instance.indicator.activeSelf);
        Assert.False(GameManager.Instance.isUseInApp);
        Assert.True(GameManager.Instance.UIOpenConditionCheck);
        Assert.NotNull(Host.Find<PackageItem>("PackageItem"));
    }

    // Started again on the other cake, the offer of a pet from the first cake stays hidden.
    [Fact]
    public void PackageOfferHiddenOnAnotherCakeAfterReload()
    {
        var path = Play.NewGame();
        Host.Wait(3f);
        Assert.NotNull(Host.Find<PackageItem>("PackageItem"));
        GameManager.Instance.MainCakeLevelUpDebug(5);
        PlayerDataManager.Instance.SetMainCakeUID("MM2");
        Host.Do("focus lost");
        Host.Do("quit");

        Play.Start(path);
        Host.Wait(3f);
        Assert.Equal("MM2", PlayerDataManager.Instance.GetMainCakeUID);
        Assert.Null(Host.Find<PackageItem>("PackageItem"));
    }
}
