using System;
using System.Collections.Generic;
using System.Reflection;
using AchievementsSuite;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The "Menu" scene: the persistent managers with the prefabs, the UIMain canvas with every screen
/// and popup, the loading overlay, the black fade and the splash.
/// </summary>
public static class MenuScene
{
    public static void Create()
    {
        var managers = Node("Managers");
        managers.Add<SaveManager>().References = References();
        managers.Add<CoinsManager>();
        managers.Add<MangaItemManager>();
        managers.Add<BoosterManager>();
        managers.Add<PauseGameManager>();
        managers.Add<SettingsGameManager>();
        managers.Add<AnalyticsManager>();
        managers.Add<AdsManager>();
        managers.Add<IAPStoreManager>();
        managers.Add<SocialManager>();
        managers.Add<LogTimingManager>();
        managers.Add<TimerToShowFreeButtonBehaviour>();
        managers.Add<EventProcessorManager>();
        managers.Add<OtherUtils>();
        Sounds(managers.Add<SoundManagerController>());
        Resources(managers.Add<ResourceManager>(), managers.transform);

        var camera = Node("Main Camera");
        camera.tag = "MainCamera";
        camera.Add<Camera>();
        camera.Add<CameraInitToCanvas>();

        MainCanvas();
        Loading();
        Black();
        Splash();
    }

    private static UIReferences References()
    {
        var references = ScriptableObject.CreateInstance<UIReferences>();
        references.DefaultPopupButtonSprite = Blank(1, 1, "ButtonDefault");
        references.ErrorPopupButtonSprite = Blank(1, 1, "ButtonError");
        references.CoinSprite = Blank(1, 1, "Coin");
        references.MangaSprite = Blank(1, 1, "Manga");
        var icons = new List<AchievementIcon>();
        foreach (AchievementKey key in Enum.GetValues(typeof(AchievementKey)))
            icons.Add(new AchievementIcon { AchievementInGameKey = key, Icon = Blank(1, 1, key.ToString()) });
        references.AchievementIcons = icons.ToArray();
        return references;
    }

    private static void Sounds(SoundManagerController sounds)
    {
        foreach (var field in typeof(SoundManagerController).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(sounds, Clip(field.Name, field.Name.EndsWith("Music") ? 120f : 0.4f));
        }
    }

    private static GameObject Prefab(string name, Transform parent, params Type[] components)
    {
        var go = Node(name, parent);
        foreach (var type in components)
            go.AddComponent(type);
        return EngineHost.MakePrefab(go);
    }

    private static GameObject Collectable(string name, Transform parent, CollectableBehaviour.ItemType type, GameObject flyingCoin, BoosterType booster = BoosterType.Magnet)
    {
        var go = Node(name, parent);
        SpriteObject("Sprite", go.transform, 0.8f, 0.8f, 0, 0.75f);
        Box(go, 0.8f, 0.8f, 0, 0.75f, true);
        var item = go.Add<CollectableBehaviour>();
        item.Type = type;
        item.BoosterType = booster;
        item.FlyingCoinPrefab = flyingCoin;
        return EngineHost.MakePrefab(go);
    }

    private static GameObject Obstacle(string name, Transform parent, float width, float height, float bottom)
    {
        var go = Node(name, parent);
        go.tag = "Obstacle";
        Box(go, width, height, 0, bottom + height / 2f);
        return EngineHost.MakePrefab(go);
    }

    private static GameObject Effect(string name, Transform parent, float time)
    {
        var go = Prefab(name, parent, typeof(ParticleSystem), typeof(DeadCloudBehaviour));
        go.GetComponent<DeadCloudBehaviour>().AnimationTime = time;
        return go;
    }

    private static void Resources(ResourceManager resources, Transform parent)
    {
        var flyingCoin = UiNode("UICoin", parent);
        flyingCoin.Add<Image>().sprite = Blank(0.5f, 0.5f, "UICoin");
        flyingCoin.Add<UICoinMoveToCoins>();
        EngineHost.MakePrefab(flyingCoin);

        resources.CoinPrefab = Collectable("Coin", parent, CollectableBehaviour.ItemType.Coin, flyingCoin);
        resources.MangaItemPrefab = Collectable("Manga", parent, CollectableBehaviour.ItemType.Manga, null);
        resources.MagnetBoosterPrefab = Collectable("MagnetBooster", parent, CollectableBehaviour.ItemType.Booster, null, BoosterType.Magnet);
        resources.DoubleBoosterPrefab = Collectable("DoubleBooster", parent, CollectableBehaviour.ItemType.Booster, null, BoosterType.Double);
        resources.GodModeBoosterPrefab = Collectable("GodModeBooster", parent, CollectableBehaviour.ItemType.Booster, null, BoosterType.GodMode);
        resources.LifeBoosterPrefab = Collectable("LifeBooster", parent, CollectableBehaviour.ItemType.Booster, null, BoosterType.Life);
        resources.SlidingTrapPrefab = Obstacle("SlidingTrap", parent, 1.5f, 0.6f, 1.4f);
        resources.SlidingTrapBWPrefab = Obstacle("SlidingTrapBW", parent, 1.5f, 0.6f, 1.4f);
        resources.BigSlidingTrapPrefab = Obstacle("BigSlidingTrap", parent, 3f, 0.6f, 1.4f);
        resources.BigSlidingTrapBWPrefab = Obstacle("BigSlidingTrapBW", parent, 3f, 0.6f, 1.4f);
        resources.TutorialMapObjectPrefab = LevelScene.TutorialSection(parent);
        resources.DeadCloudPrefab = Effect("DeadCloud", parent, 1f);
        resources.DeadEffectPrefab = Effect("DeadEffect", parent, 1f);
        resources.JumpParticlesPrefab = Effect("JumpParticles", parent, 0.5f);
        var jumps = new List<GameObject>();
        foreach (CharStyle style in Enum.GetValues(typeof(CharStyle)))
            jumps.Add(Effect("JumpParticles" + style, parent, 0.5f));
        resources.StyleJumpParticlesPrefabs = jumps.ToArray();

        resources.MusicPrefab = Prefab("Music", parent, typeof(AudioSource));
        resources.MusicPrefab.GetComponent<AudioSource>().loop = true;
        resources.SoundPrefab = Prefab("Sound", parent, typeof(AudioSource), typeof(SoundFxBehaviour));
        resources.UIAchievement = AchievementRow(parent);
    }

    private static GameObject AchievementRow(Transform parent)
    {
        var go = UiNode("AchievementRow", parent);
        var row = go.Add<UIAchievementBehaviour>();
        var t = go.transform;
        row.BackgroundImage = go.Add<Image>();
        row.IconImage = Image("Icon", t);
        row.TitleText = Text("Title", t);
        row.DescText = Text("Description", t);
        row.ProgressSlider = UiNode("Progress", t).Add<Slider>();
        row.ProgressText = Text("ProgressText", row.ProgressSlider.transform);
        row.RewardGo = UiNode("Reward", t);
        row.RewardAmountText = Text("RewardAmount", row.RewardGo.transform);
        row.RewardTypeImage = Image("RewardType", row.RewardGo.transform);
        row.RewardGotGo = UiNode("RewardGot", t);
        row.GetRewardButton = Button("GetRewardButton", t);
        row.GetRewardButtonGo = row.GetRewardButton.gameObject;
        row.RewardAmountInButton = Text("RewardAmountInButton", row.GetRewardButtonGo.transform);
        row.RewardTypeImageInButton = Image("RewardTypeInButton", row.GetRewardButtonGo.transform);
        return EngineHost.MakePrefab(go);
    }

    private static void MainCanvas()
    {
        var go = UiNode("UIMain", null);
        go.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        ((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
        go.Add<Canvas>();
        go.Add<CanvasScaler>();
        var main = go.Add<UIMain>();
        main.CurrentPopups = new List<UIMain.Popup>();
        var t = go.transform;

        main.SettingsScreen = SettingsScreen(t);
        main.MenuScreen = MenuScreen(t, main.SettingsScreen);
        main.ShopScreen = ShopScreen(t);
        main.SelectPackScreen = SelectPackScreen(t);
        main.GameScreen = GameScreen(t);
        main.AchievementsScreen = AchievementsScreen(t);
        main.DeadScreen = DeadScreen(t);
        main.SaveMePopup = SaveMePopup(t);
        main.PausePopup = PausePopup(t);
        main.RateUsPopup = RateUsPopup(t);
        main.CongratsCoinsPopup = CongratsCoinsPopup(t);
        main.CongratsMangaPopup = CongratsMangaPopup(t);
        main.OpenStylePopup = OpenStylePopup(t);
        main.NotEnoughPopup = NotEnoughPopup(t);
        main.AchievementCompletedPopup = AchievementCompletedPopup(t);
        main.MenuScreen.GetComponent<UIMenuManager>().RateUsPopup = main.RateUsPopup;
    }

    private static GameObject MenuScreen(Transform parent, GameObject settings)
    {
        var go = UiNode("MenuScreen", parent, false);
        var menu = go.Add<UIMenuManager>();
        menu.AchievementsButton = Button("Achievements", go.transform, "Achievements");
        menu.ShopButton = Button("Shop", go.transform, "Shop");
        menu.SettingsButton = Button("Settings", go.transform, "Settings");
        menu.SettingsScreenGo = settings;
        PackTile(go.transform, GameStylesPack.GameStylePack.GameStylesPack1, "Pack1");
        PackTile(go.transform, GameStylesPack.GameStylePack.GameStylesPack2, "Pack2");
        return go;
    }

    private static void PackTile(Transform parent, GameStylesPack.GameStylePack pack, string name)
    {
        var go = Button(name, parent, name).gameObject;
        var tile = go.Add<GameStylesPackElementBehaviour>();
        tile.PackType = pack;
        tile.MangaAmountGo = UiNode("MangaAmount", go.transform);
        tile.MangaAmountText = Text("MangaAmountText", tile.MangaAmountGo.transform);
        tile.UnlockedImage = Image("Unlocked", go.transform).gameObject;
        tile.LockIconGo = Image("Lock", go.transform).gameObject;
    }

    private static GameObject ShopScreen(Transform parent)
    {
        var go = UiNode("ShopScreen", parent, false);
        var shop = go.Add<UIShopBehaviour>();
        var t = go.transform;
        shop.BoostersContainerGo = UiNode("BoostersContainer", t);
        shop.CoinsContainerGo = UiNode("CoinsContainer", t, false);
        shop.MangaContainerGo = UiNode("MangaContainer", t, false);
        shop.BoostersHeaderGo = Text("BoostersHeader", t, "Boosters").gameObject;
        shop.CoinsHeaderGo = Text("CoinsHeader", t, "Coins", false).gameObject;
        shop.MangaHeaderGo = Text("MangaHeader", t, "Manga", false).gameObject;
        shop.BoostersToggle = Toggle("BoostersTab", t, true);
        shop.CoinsToggle = Toggle("CoinsTab", t);
        shop.MangaToggle = Toggle("MangaTab", t);
        shop.CoinsInfoText = Text("CoinsInfo", t);
        shop.MangasInfoText = Text("MangaInfo", t);
        shop.LeftArrow = Button("LeftArrow", t);
        shop.RightArrow = Button("RightArrow", t);
        shop.CloseButton = Button("ShopClose", t, "Close");

        foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
        {
            var rowGo = UiNode("Upgrade" + type, shop.BoostersContainerGo.transform);
            var row = rowGo.Add<UIBoosterShopBehaviour>();
            row.Type = type;
            row.SecAmountText = Text("Bonus", rowGo.transform);
            row.PriceAmountText = Text("Price", rowGo.transform);
            row.BuyButton = Button("Buy" + type, rowGo.transform, "Upgrade");
            row.StarsLevelGo = new GameObject[5];
            for (int i = 0; i < 5; i++)
                row.StarsLevelGo[i] = Image("Star" + i, rowGo.transform).gameObject;
        }

        foreach (IAPStoreManager.PackType pack in Enum.GetValues(typeof(IAPStoreManager.PackType)))
        {
            var coinsGo = UiNode("Coins" + pack, shop.CoinsContainerGo.transform);
            var coins = coinsGo.Add<UICoinPackBehaviour>();
            coins.PackType = pack;
            coins.LightBackgroundGo = Image("Light", coinsGo.transform).gameObject;
            coins.PackImageGo = Image("Image", coinsGo.transform).gameObject;
            coins.TitleText = Text("Title", coinsGo.transform);
            coins.BuyButton = Button("BuyCoins" + pack, coinsGo.transform, "");

            var mangaGo = UiNode("Manga" + pack, shop.MangaContainerGo.transform);
            var manga = mangaGo.Add<UIMangaPackBehaviour>();
            manga.PackType = pack;
            manga.LightBackgroundGo = Image("Light", mangaGo.transform).gameObject;
            manga.PackImageGo = Image("Image", mangaGo.transform).gameObject;
            manga.TitleText = Text("Title", mangaGo.transform);
            manga.BuyButton = Button("BuyManga" + pack, mangaGo.transform, "");
        }
        return go;
    }

    private static GameObject SelectPackScreen(Transform parent)
    {
        var go = UiNode("SelectPackScreen", parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
        var screen = go.Add<UISelectPackScreen>();
        screen.GameStyleScrollViews = new List<UIGameStylePackScrollView>();
        foreach (var pack in Config.PackStyles)
        {
            var scrollGo = UiNode(pack.Key + "Styles", go.transform);
            var view = scrollGo.Add<UIGameStylePackScrollView>();
            view.PackType = pack.Key;
            view.ScrollRect = scrollGo.Add<ScrollRect>();
            view.Content = UiNode("Content", scrollGo.transform).transform;
            view.ContentRcTr = (RectTransform)view.Content;
            var tiles = new List<UIGameStyle>();
            foreach (var style in pack.Value)
            {
                var tileGo = UiNode(style.Style.ToString(), view.Content);
                tileGo.transform.localPosition = new Vector3(400 * tiles.Count, 0, 0);
                var tile = tileGo.Add<UIGameStyle>();
                tile.Style = style.Style;
                var locked = Image("Locked", tileGo.transform).gameObject;
                // The unlock animation plays on the lock, so it hides with it once the style is bought.
                tile.OpenStyleLockAnimGo = UiNode("UnlockAnimation", locked.transform, false);
                Field(tile, "_lockedImage", locked);
                tiles.Add(tile);
            }
            Field(view, "_packs", tiles.ToArray());
            screen.GameStyleScrollViews.Add(view);
        }
        screen.SelectingFrameImage = (RectTransform)Image("SelectingFrame", go.transform).transform;
        screen.PlayButton = Button("Play", go.transform, "Play");
        screen.BackButton = Button("SelectPackBack", go.transform, "Back");
        return go;
    }

    private static GameObject GameScreen(Transform parent)
    {
        var go = UiNode("GameScreen", parent, false);
        var game = go.Add<UIGameScreen>();
        var t = go.transform;
        var attack = Text("AttackText", t);
        Group(attack.gameObject);
        game.AttackTextPopupBehaviour = attack.gameObject.Add<UITextPopupBehaviour>();
        game.MangaAmountText = Text("MangaAmount", t);
        game.CoinAmountText = Text("CoinAmount", t);
        game.PercentAmountText = Text("Percent", t, "0");
        game.CoinImage = Image("CoinImage", t);
        game.CoinImage.transform.localPosition = new Vector3(-800, 450, 0);
        game.PauseButton = Button("Pause", t, "Pause");
        game.WinAnimationGo = UiNode("WinAnimation", t, false);
        game.WinAnimationCanvasGroup = Group(game.WinAnimationGo, 0);
        game.MagnetBoosterBehaviour = BoosterTimer(t, BoosterType.Magnet);
        game.DoubleBoosterBehaviour = BoosterTimer(t, BoosterType.Double);
        game.GodModeBoosterBehaviour = BoosterTimer(t, BoosterType.GodMode);
        game.CongratulationsColor = new Color(1, 0.8f, 0);

        var lives = UiNode("Lives", t).Add<UILifeAmount>();
        lives.Hearts = new UIHeart[6];
        for (int i = 0; i < lives.Hearts.Length; i++)
        {
            var heart = UiNode("Heart" + i, lives.transform).Add<UIHeart>();
            heart.Image = heart.gameObject.Add<Image>();
            lives.Hearts[i] = heart;
        }
        return go;
    }

    private static UIBoosterGameScreenBehaviour BoosterTimer(Transform parent, BoosterType type)
    {
        var go = UiNode(type + "Timer", parent);
        var timer = go.Add<UIBoosterGameScreenBehaviour>();
        timer.Type = type;
        Field(timer, "_canvasGroup", Group(go, 0));
        Field(timer, "_greyImage", Image("Grey", go.transform));
        return timer;
    }

    private static GameObject SettingsScreen(Transform parent)
    {
        var go = UiNode("SettingsScreen", parent, false);
        var settings = go.Add<UISettingsScreenBehaviour>();
        settings.SoundsToggle = SwitchToggle("Sounds", go.transform);
        settings.MusicToggle = SwitchToggle("Music", go.transform);
        settings.TutorialToggle = SwitchToggle("Tutorial", go.transform);
        settings.BackButton = Button("SettingsBack", go.transform, "Back");
        return go;
    }

    private static Toggle SwitchToggle(string name, Transform parent)
    {
        var toggle = Toggle(name, parent);
        var images = toggle.gameObject.Add<ToggleChangeImage>();
        images.ImageOn = Image("On", toggle.transform).gameObject;
        images.ImageOff = Image("Off", toggle.transform).gameObject;
        return toggle;
    }

    private static GameObject AchievementsScreen(Transform parent)
    {
        var go = UiNode("AchievementsScreen", parent, false);
        var screen = go.Add<UIAchievementsScreen>();
        screen.ContentTr = UiNode("Content", go.transform).transform;
        screen.ServiceButton = Button("Service", go.transform);
        screen.ServiceImage = screen.ServiceButton.GetComponent<Image>();
        screen.BackButton = Button("AchievementsBack", go.transform, "Back");
        screen.GPSSprite = Blank(1, 1, "GooglePlayGames");
        screen.GCSprite = Blank(1, 1, "GameCenter");
        return go;
    }

    private static GameObject DeadScreen(Transform parent)
    {
        var go = UiNode("DeadScreen", parent, false);
        var dead = go.Add<UIDeadPanelBehaviour>();
        var t = go.transform;
        dead.MangaAmountText = Text("MangaAmount", t);
        dead.CoinsAmountText = Text("CoinsAmount", t);
        dead.RestartButton = Button("Restart", t, "Restart");
        dead.ShopButton = Button("DeadShop", t, "Shop");
        dead.MenuButton = Button("DeadMenu", t, "Menu");
        dead.ShareFbButton = ShareButton("ShareFb", t, AnalyticsManager.SocialNetwork.Facebook);
        dead.ShareTwitterButton = ShareButton("ShareTwitter", t, AnalyticsManager.SocialNetwork.Twitter);
        dead.GetForFreeButton = Button("GetForFree", t, "Free manga");
        dead.AchievementsButton = Button("DeadAchievements", t, "Achievements");
        dead.StuffHolder = (RectTransform)UiNode("Stuff", t).transform;
        dead.ButtonsHolder = (RectTransform)UiNode("Buttons", t).transform;
        return go;
    }

    private static Button ShareButton(string name, Transform parent, AnalyticsManager.SocialNetwork network)
    {
        var button = Button(name, parent, "Share");
        var bonus = button.gameObject.Add<UIGetBonusForClick>();
        bonus.BonusGo = UiNode("Bonus", button.transform);
        bonus.AmountText = Text("BonusAmount", bonus.BonusGo.transform);
        bonus.BonusAmount = 5;
        bonus.SocialType = network;
        return button;
    }

    private static T Popup<T>(string name, Transform parent) where T : SlideFromDownPopup
    {
        var go = UiNode(name, parent, false);
        var popup = go.Add<T>();
        popup.Background = UiNode("Background", go.transform).transform;
        popup.Character = Image("Character", go.transform);
        return popup;
    }

    private static GameObject SaveMePopup(Transform parent)
    {
        var popup = Popup<UISaveMePopup>("SaveMePopup", parent);
        var t = popup.Background;
        popup.AmountToContinueText = Text("Price", t);
        popup.TimerAmountText = Text("Timer", t);
        popup.WatchVideoAndContinueButton = Button("WatchVideo", t, "Watch video");
        popup.BuyAndContinueButton = Button("BuyContinue", t, "Continue");
        popup.CloseButton = Button("SaveMeClose", t, "Close");
        popup.CloseButtonCanvasGr = Group(popup.CloseButton.gameObject);
        popup.BuyContinueTextGos = new[] { Text("ContinueText", t, "Continue for").gameObject };
        popup.NotEnoughTextGo = Text("NotEnoughText", t, "Not enough manga", false).gameObject;
        return popup.gameObject;
    }

    private static GameObject PausePopup(Transform parent)
    {
        var popup = Popup<UIPausePopup>("PausePopup", parent);
        popup.ContinueButton = Button("Continue", popup.Background, "Continue");
        popup.MenuButton = Button("PauseMenu", popup.Background, "Menu");
        popup.RestartButton = Button("PauseRestart", popup.Background, "Restart");
        return popup.gameObject;
    }

    private static GameObject RateUsPopup(Transform parent)
    {
        var popup = Popup<UIRateUsPopup>("RateUsPopup", parent);
        var t = popup.Background;
        popup.Star0Toggle = Toggle("Star1", t);
        popup.Star1Toggle = Toggle("Star2", t);
        popup.Star2Toggle = Toggle("Star3", t);
        popup.Star3Toggle = Toggle("Star4", t);
        popup.Star4Toggle = Toggle("Star5", t);
        popup.CloseButton = Button("RateUsClose", t, "Close");
        return popup.gameObject;
    }

    private static GameObject CongratsCoinsPopup(Transform parent)
    {
        var popup = Popup<UICongratCoinsPopup>("CongratsCoinsPopup", parent);
        popup.CoinAmountText = Text("Amount", popup.Background);
        popup.CloseButton = Button("CongratsCoinsClose", popup.Background, "OK");
        return popup.gameObject;
    }

    private static GameObject CongratsMangaPopup(Transform parent)
    {
        var popup = Popup<UICongratMangaPopup>("CongratsMangaPopup", parent);
        popup.FlyMangaImage = Image("FlyManga", popup.Background);
        popup.MangaAmountText = Text("Amount", popup.Background);
        popup.CloseButton = Button("CongratsMangaClose", popup.Background, "OK");
        return popup.gameObject;
    }

    private static GameObject OpenStylePopup(Transform parent)
    {
        var popup = Popup<UIOpenStylePopup>("OpenStylePopup", parent);
        popup.AmountText = Text("Price", popup.Background);
        popup.BuyButton = Button("BuyStyle", popup.Background, "Buy");
        popup.CloseButton = Button("OpenStyleClose", popup.Background, "Close");
        return popup.gameObject;
    }

    private static GameObject NotEnoughPopup(Transform parent)
    {
        var popup = Popup<UINotEnoughPopup>("NotEnoughPopup", parent);
        popup.gameObject.Add<LocalizedKeyUtil>().LocalizedKeys = new List<string> { "NotEnoughCoins", "NotEnoughManga" };
        popup.TitleText = Text("Title", popup.Background);
        popup.OpenShopButton = Button("OpenShop", popup.Background, "Shop");
        popup.CloseButton = Button("NotEnoughClose", popup.Background, "Close");
        return popup.gameObject;
    }

    private static GameObject AchievementCompletedPopup(Transform parent)
    {
        var popup = Popup<UIAchievementCompletedPopup>("AchievementCompletedPopup", parent);
        var t = popup.Background;
        popup.GetButton = Button("GetReward", t, "Get");
        popup.AchievementTitleText = Text("Title", t);
        popup.RewardAmountText = Text("RewardAmount", t);
        popup.RewardImage = Image("RewardImage", t);
        popup.StarAnimationGo = UiNode("Stars", popup.transform, false);

        var starGo = UiNode("StarAnimation", popup.StarAnimationGo.transform);
        var animator = starGo.Add<Animator>();
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        animator.clip = new AnimationClip
        {
            length = 1f,
            events = new[]
            {
                new AnimationEvent { time = 0.5f, functionName = "EnableParcticles" },
                new AnimationEvent { time = 1f, functionName = "OnComplete" }
            }
        };
        var stars = starGo.Add<UIStarAnimationEvent>();
        stars.ClickButton = Button("StarsSkip", starGo.transform);
        stars.ParticlesGo = UiNode("Particles", starGo.transform, false);
        stars.ParticlesGo.Add<UIAchievementCompletedParticleSystem>().Particle = stars.ParticlesGo.Add<ParticleSystem>();
        popup._starAnimationEvent = stars;
        return popup.gameObject;
    }

    private static void Loading()
    {
        var go = UiNode("Loading", null);
        Group(go, 0);
        var loading = go.Add<UILoadingBehaviour>();
        loading.TimeToFadeOut = 0.5f;
        loading.BackgroundsParent = UiNode("Backgrounds", go.transform).transform;
        for (int i = 0; i < 3; i++)
            Image("Background" + i, loading.BackgroundsParent);
        loading.IndicatorTr = Image("Indicator", go.transform).transform;
        loading.LoadingInicationGo = Text("LoadingText", go.transform, "Loading...").gameObject;
    }

    private static void Black()
    {
        var go = UiNode("BlackImage", null);
        var black = go.Add<UIBlackImageManager>();
        var image = Image("Black", go.transform, false);
        image.color = Color.black;
        Field(black, "_blackImageGo", image.gameObject);
        Field(black, "_canvasGroup", Group(image.gameObject, 0));
    }

    private static void Splash()
    {
        var go = UiNode("Splash", null);
        var splash = go.Add<UISplashScreenManager>();
        splash.TimeToShowSplash = 1.5f;
        splash.SplashGo = UiNode("SplashImage", go.transform, false);
        splash.SplashImage = splash.SplashGo.Add<Image>();
    }
}
