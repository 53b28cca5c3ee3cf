/*
 * Checks the shop: tab switching, buying booster upgrades with coins, the shortage popup and store
 * packs with and without payment. Row finds a booster's shop row among active objects, and
 * OpenShop waits for the menu, adds the coins and opens the shop.
 */
using System.Linq;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    private static CoinsManager Coins => Singleton<CoinsManager>.Instance;

    private static MangaItemManager Manga => Singleton<MangaItemManager>.Instance;

    private static UIShopBehaviour Shop => Main.ShopScreen.GetComponent<UIShopBehaviour>();

    private static UIBoosterShopBehaviour Row(BoosterType type) =>
        UnityEngine.Object.FindObjectsOfType<UIBoosterShopBehaviour>().First(r => r.Type == type);

    private static void OpenShop(int coins = 0)
    {
        GameHost.Wait(2);
        Coins.AddCoins(coins);
        Click("Shop");
    }

    [Fact]
    public void Shop_SwitchesTabsAndUpgradesABoosterForCoins()
    {
        // 200 coins buy exactly the first magnet level, shown as +2 sec, leaving 0; the next price
        // is 500 and two stars show.
        OpenShop(200);
        Assert.Equal(UIMain.Screen.Shop, Main.CurrentScreen);
        Assert.Equal("200", Row(BoosterType.Magnet).PriceAmountText.text);
        Assert.Equal("+2 sec", Row(BoosterType.Magnet).SecAmountText.text);

        Click("BuyMagnet");
        Assert.Equal(0, Coins.Coins.Value);
        Assert.Equal("500", Row(BoosterType.Magnet).PriceAmountText.text);
        Assert.Equal(2, Row(BoosterType.Magnet).StarsLevelGo.Count(s => s.activeSelf));

        Click("CoinsTab");
        Assert.True(Shop.CoinsContainerGo.activeSelf);
        Assert.False(Shop.BoostersContainerGo.activeSelf);
        Click("ShopClose");
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);

        // The bought level and the spent balance survive a restart.
        GameHost.Start();
        Assert.Equal(1, Singleton<BoosterManager>.Instance.GetBooster(BoosterType.Magnet).Level);
        Assert.Equal(0, Coins.Coins.Value);
    }

    [Fact]
    public void UpgradeShortOfCoins_OpensNotEnoughAndTheCoinsShop()
    {
        // 199 coins are short of the god mode upgrade, so only NotEnough opens, nothing changes
        // and its button opens the coins tab.
        OpenShop(199);
        Click("BuyGodMode");
        GameHost.Wait(1);

        Assert.Equal(new[] { UIMain.Popup.NotEnough }, Main.CurrentPopups);
        Assert.Equal("Not enough coins", Main.NotEnoughPopup.GetComponent<UINotEnoughPopup>().TitleText.text);
        Assert.Equal(199, Coins.Coins.Value);
        Assert.Equal(0, Singleton<BoosterManager>.Instance.GetBooster(BoosterType.GodMode).Level);
        Click("OpenShop");
        Assert.True(Shop.CoinsContainerGo.activeSelf);
        Assert.True(Shop.CoinsToggle.isOn);
    }

    [Fact]
    public void UnpaidStore_ChangesNoBalance()
    {
        // Unless StorePays is set the store pays nothing, so neither pack credits anything or
        // opens a popup.
        OpenShop();
        Click("CoinsTab");
        Click("BuyCoinsPack3");
        Click("MangaTab");
        Click("BuyMangaPack3");
        GameHost.Wait(1);

        Assert.Equal(0, Coins.Coins.Value);
        Assert.Equal(0, Manga.Mangas.Value);
        Assert.Empty(Main.CurrentPopups);
    }

    [Theory]
    [InlineData("CoinsTab", "BuyCoinsPack2", UIMain.Popup.CongratsCoins, 1500, 0)]
    [InlineData("MangaTab", "BuyMangaPack1", UIMain.Popup.CongratsManga, 0, 10)]
    public void PaidPack_CreditsItAndCongratulates(string tab, string button, UIMain.Popup popup, int coins, int manga)
    {
        // StorePays makes the store pay; the congrats popup shows the credited amount, is found
        // and closed by names built from the enum value, and closing leaves the game unpaused.
        UnityPurchasing.StorePays = true;
        OpenShop();
        Click(tab);
        Click(button);
        GameHost.Wait(1);

        Assert.Equal(new[] { popup }, Main.CurrentPopups);
        var texts = GameHost.Find(popup + "Popup").GetComponentsInChildren<UnityEngine.UI.Text>();
        Assert.Contains(texts, t => t.text == (coins + manga).ToString());
        Click(popup + "Close");
        GameHost.Wait(1);
        Assert.False(Singleton<PauseGameManager>.Instance.Paused);
        // After a restart the credited coins or manga are still there.
        GameHost.Start();
        Assert.Equal(coins, Coins.Coins.Value);
        Assert.Equal(manga, Manga.Mangas.Value);
    }
}
