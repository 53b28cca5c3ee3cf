/*
 * Drives the menu with GameHost clicks, taps and waits, checking pack unlocking by manga, buying
 * and selecting styles, saved progress, the loading screen and localized texts. Tile, Locked,
 * Offered and Frame read a style tile's state and the selection frame's position. FreshStart
 * restarts over the saved values, so any check after it shows what persists. The tests rely on
 * starting with no manga and nothing completed, as the 0/30 text and the -1 loads show.
 */
using System.Linq;
using AchievementsSuite;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    private const GameStylesPack.GameStylePack Pack1 = GameStylesPack.GameStylePack.GameStylesPack1;
    private const GameStylesPack.GameStylePack Pack2 = GameStylesPack.GameStylePack.GameStylesPack2;

    private static MangaItemManager Manga => Singleton<MangaItemManager>.Instance;

    private static SaveManager Save => Singleton<SaveManager>.Instance;

    /// <summary>
    /// FindObjectsOfType returns only active objects, so the pack screen must be showing; First
    /// throws when no tile has the style.
    /// </summary>
    private static UIGameStyle Tile(MapStyle style) => Object.FindObjectsOfType<UIGameStyle>().First(t => t.Style == style);

    private static bool Locked(MapStyle style) => Tile(style).transform.Find("Locked").gameObject.activeSelf;

    /// <summary>
    /// Unlike Locked, which reads the child's own flag, this is true only when the offer animation
    /// and all its parents are active.
    /// </summary>
    private static bool Offered(MapStyle style) => Tile(style).OpenStyleLockAnimGo.activeInHierarchy;

    private static Vector3 Frame => SingletonNotPersistent<UISelectPackScreen>.Instance.SelectingFrameImage.position;

    /// <summary>
    /// Fails if the tap hits no tile, then waits one unit for the popup or selection to settle.
    /// </summary>
    private static void Tap(MapStyle style)
    {
        Assert.True(GameHost.TapStyle(style));
        GameHost.Wait(1);
    }

    /// <summary>Starts the game again over the same saved values and waits for the menu.</summary>
    private static void FreshStart()
    {
        GameHost.Start();
        GameHost.Wait(2);
    }

    [Fact]
    public void Pack2_StaysLockedUntilEnoughMangaThenStaysOpen()
    {
        GameHost.Wait(2);
        Click("Pack2");
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);
        // With 0 of the 30 manga needed, the pack stays closed and the counter shows owned over
        // required.
        Assert.Equal("0/30", GameHost.Find("MangaAmountText").GetComponent<UnityEngine.UI.Text>().text);

        Manga.AddMangas(30);
        Click("Settings");
        Click("SettingsBack");
        Click("Pack2");
        Assert.Equal(UIMain.Screen.SelectPack, Main.CurrentScreen);
        Assert.False(Locked(MapStyle.Bleach));
        Assert.True(Offered(MapStyle.SamuraiChamploo));

        // Spending all 30 and restarting still opens the pack, so the unlock persists apart from
        // the balance.
        Manga.SpendMangas(30);
        FreshStart();
        Click("Pack2");
        Assert.Equal(UIMain.Screen.SelectPack, Main.CurrentScreen);
    }

    [Fact]
    public void StyleSelection_BuysTheNextStyleAndKeepsTheSelectedOneForPlay()
    {
        Save.SaveTutorialCompleted();
        GameHost.Wait(2);
        Manga.AddMangas(10);
        Click("Pack1");
        Assert.False(Locked(MapStyle.AttackOnTitans));
        Tap(MapStyle.Pokemon);
        Assert.Empty(Main.CurrentPopups);

        Tap(MapStyle.Naruto);
        // The price is 10, exactly the balance, so buying leaves 0 and the following style becomes
        // the one on offer.
        Assert.Equal("10", Main.OpenStylePopup.GetComponent<UIOpenStylePopup>().AmountText.text);
        Click("BuyStyle");
        Assert.Equal(0, Manga.Mangas.Value);
        Assert.False(Locked(MapStyle.Naruto));
        Assert.True(Offered(MapStyle.Pokemon));

        // Tapping an owned tile selects it with no popup; the frame stays on it after a restart
        // and Play loads it.
        Tap(MapStyle.Naruto);
        Assert.Empty(Main.CurrentPopups);
        Assert.Equal(Tile(MapStyle.Naruto).transform.position, Frame);
        Click("SelectPackBack");
        Assert.Equal(UIMain.Screen.Menu, Main.CurrentScreen);

        FreshStart();
        Click("Pack1");
        Assert.Equal(Tile(MapStyle.Naruto).transform.position, Frame);
        Click("Play");
        GameHost.Wait(2);
        Assert.Equal(MapStyle.Naruto, SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle);
    }

    [Fact]
    public void BuyingAStyleShortOfManga_OpensNotEnoughAndTheMangaShop()
    {
        GameHost.Wait(2);
        Manga.AddMangas(9);
        Click("Pack1");
        Tap(MapStyle.Naruto);
        Click("BuyStyle");
        GameHost.Wait(1);

        // Nine manga is short of 10, so only NotEnough opens, nothing changes, and its button
        // opens the shop on the manga tab.
        Assert.Equal(new[] { UIMain.Popup.NotEnough }, Main.CurrentPopups);
        Assert.Equal("Not enough manga", Main.NotEnoughPopup.GetComponent<UINotEnoughPopup>().TitleText.text);
        Assert.Equal(9, Manga.Mangas.Value);
        Assert.True(Locked(MapStyle.Naruto));
        Click("OpenShop");
        Assert.Equal(UIMain.Screen.Shop, Main.CurrentScreen);
        Assert.True(Main.ShopScreen.GetComponent<UIShopBehaviour>().MangaContainerGo.activeSelf);
    }

    [Fact]
    public void SavedProgress_DefaultsToThePacksFirstStyleAndKeepsOnlyTheHighestCompleted()
    {
        // With nothing saved, selection defaults to the pack's first style and last completed
        // reads -1.
        Assert.Equal(MapStyle.Bleach, Save.LoadSelectedMapStyle(Pack2));
        Assert.Equal(-1, Save.LoadLastCompletedGameStyle(Pack1));
        // After two Pack1 completions a later tile is open and the one after it locked but
        // offered, while Pack2 still reads -1.
        Save.SaveCompleteGameStyle((int)MapStyle.VampireKnight, Pack1);
        Save.SaveCompleteGameStyle((int)MapStyle.Naruto, Pack1);

        FreshStart();
        Click("Pack1");
        Assert.False(Locked(MapStyle.FairyTail));
        Assert.True(Locked(MapStyle.OnePunchMan));
        Assert.True(Offered(MapStyle.OnePunchMan));
        Assert.Equal(-1, Save.LoadLastCompletedGameStyle(Pack2));
    }

    [Fact]
    public void Play_ShowsTheLoadingScreenThenTheRunGoesOnUnpaused()
    {
        Save.SaveTutorialCompleted();
        GameHost.Wait(2);
        Click("Pack1");
        Click("Play");
        var loading = Singleton<UILoadingBehaviour>.Instance;
        // Play shows the opaque loading screen; two units later it is hidden, and the run is
        // unpaused and moving.
        Assert.True(loading.Loading);
        Assert.Equal(1f, loading.GetComponent<CanvasGroup>().alpha);

        GameHost.Wait(2);
        Assert.False(loading.Loading);
        Assert.Equal(0f, loading.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(UIMain.Screen.Game, Main.CurrentScreen);
        Assert.False(Singleton<PauseGameManager>.Instance.Paused);
        Assert.Equal(MapStyle.AttackOnTitans, SingletonNotPersistent<MapManager>.Instance.CurrentMapStyle);
        float x = Player.transform.position.x;
        GameHost.Wait(0.5f);
        Assert.True(Player.transform.position.x > x);
    }

    [Fact]
    public void Texts_ComeFromTheLanguageFile()
    {
        GameHost.Wait(2);
        Click("Achievements");

        var rows = Object.FindObjectsOfType<UIAchievementBehaviour>();
        // One row per achievement, none without a description, and one with the expected English
        // title and description.
        Assert.Equal(AchievementsSuiteManager.Achievements.Count, rows.Length);
        Assert.All(rows, r => Assert.False(string.IsNullOrEmpty(r.DescText.text)));
        Assert.Contains(rows, r => r.TitleText.text == "JUMPER" && r.DescText.text == "Jump 50 times");
    }
}
