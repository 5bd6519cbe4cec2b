/*
 * Lays out the main scene's interface and wires it into the UI, shop, collection, shake,
 * free-chip, XP, message and tooltip components. Interface runs last in the scene build; it
 * receives the prize presenter and gives it the collections button and the prize label. The small
 * helpers Images, Item and Tip each make one repeated kind of element through the Prefabs helpers.
 * Most HUD elements are children of the GameUI animator's object, while the message queue and
 * tooltips sit directly on the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using static Prefabs;

// MainScene's interface: HUD labels and meters, shop, booster and collection menus, pop-ups, tooltips.
// The main animator ("GameUI") and the upsell animator hold the menus' Show* bools.
public static partial class MainSceneBuilder
{
    /// <summary>
    /// Makes count images named name0 to name(count-1) under one parent and returns them in that
    /// order.
    /// </summary>
    static Image[] Images(string name, Transform parent, int count)
    {
        var a = new Image[count];
        for (int i = 0; i < count; i++) a[i] = Add<Image>(name + i, parent);
        return a;
    }

    /// <summary>
    /// The id is both the object's name and the item's ID, and the price label is named from it,
    /// such as coins1Price.
    /// </summary>
    static ShopItem Item(string id, Transform parent, ItemType type)
    {
        var item = Add<ShopItem>(id, parent);
        item.type = type;
        item.itemID = id;
        item.label = Label(id + "Price", item.transform);
        return item;
    }

    static ToolTip Tip(string name, Transform parent, string text)
    {
        // Tooltips start inactive, with their text as a child label.
        var tip = Rect(name, parent).gameObject.AddComponent<ToolTip>();
        Label(name + "Text", tip.transform, text);
        tip.gameObject.SetActive(false);
        return tip;
    }

    static void Interface(PresentPrizeEffect present)
    {
        var canvas = Rect("Canvas", null);
        canvas.gameObject.AddComponent<Iphone>();
        var ui = Add<UIManager>("UIManager");
        ui.mainAnimator = Add<Animator>("GameUI", canvas);
        ui.upsellAnimator = Add<Animator>("Upsell", canvas);
        // HUD elements hang under the GameUI animator's object.
        var hud = ui.mainAnimator.transform;

        var coins = Label("CoinLabel", hud);
        Add<AutoRotate>("ChipIcon", coins.transform).rotation = new Vector3(0, 90, 0);
        var gold = Label("GoldLabel", hud);
        // The tap hint is a world-space sprite with no canvas parent, at y = 0.05 just above the
        // board top, drawn at half alpha.
        ui.tapHereImage = Add<SpriteRenderer>("TapHereImage", null, new Vector3(0, 0.05f, -1));
        ui.tapHereImage.sprite = Art<Sprite>("TapHere");
        ui.tapHereImage.color = new Color(1, 1, 1, 0.5f);
        ui.tapHereText = Add<MeshRenderer>("TapHereText", ui.tapHereImage.transform);
        ui.tapHereText.sharedMaterial = Art<Material>("TapHereText");
        ui.returnAfterSeconds = 5;
        var levelUp = Rect("LevelUp", hud);
        ui.levelUpReachedLabel = Label("LevelUpReachedLabel", levelUp);
        ui.levelUpRewardLabel = Label("LevelUpRewardLabel", levelUp);
        ui.dropMeter = Rect("DropMeter", hud).gameObject;
        // Ten chip images, DropChip0 to DropChip9, with on and off sprites to swap between.
        ui.coins = Images("DropChip", ui.dropMeter.transform, 10);
        ui.coinOn = Art<Sprite>("DropChipOn");
        ui.coinOff = Art<Sprite>("DropChipOff");
        var popup = Rect("AchievementPopup", hud);
        ui.achievementText = Label("AchievementText", popup);
        ui.achievementIcon = Add<Image>("AchievementIcon", popup);

        // Shop: chips (coins1-4) and gold (alternate1-4) for money; boosters for gold.
        var shopPanel = Rect("Shop", hud);
        ui.chipsPanel = Rect("ChipsPanel", shopPanel).gameObject;
        ui.coinsPanel = Rect("CoinsPanel", shopPanel).gameObject;
        var boosterMenu = Rect("BoosterMenu", hud);
        // Chip counts show on the HUD and in the shop; gold shows in three places: the HUD, the
        // shop and the booster menu.
        ui.coinLabels = new[] { coins, Label("ShopCoinLabel", shopPanel) };
        ui.alternateCurrencyLabels = new[] { gold, Label("ShopGoldLabel", shopPanel), Label("BoosterGoldLabel", boosterMenu) };
        var shop = Add<ShopManager>("ShopManager");
        shop.blockAll = Add<Image>("BlockAll", shopPanel);
        shop.blockAll.gameObject.SetActive(false);
        // Eight in-app items: coins1 to coins4 under ChipsPanel and alternate1 to alternate4 under
        // CoinsPanel.
        for (int i = 1; i <= 4; i++) shop.inApps.Add(Item("coins" + i, ui.chipsPanel.transform, ItemType.IAP));
        for (int i = 1; i <= 4; i++) shop.inApps.Add(Item("alternate" + i, ui.coinsPanel.transform, ItemType.IAP));
        // Each booster's gold price is picked by its BoosterType integer value, so enum values 0
        // to 4 cost 10, 15, 20, 5 and 12 in that order.
        int[] prices = { 10, 15, 20, 5, 12 };
        foreach (BoosterType b in System.Enum.GetValues(typeof(BoosterType)))
        {
            var item = Item("Booster" + b, boosterMenu, ItemType.AlternateCurrency);
            item.boosterType = b;
            item.alternateCurrencyPrice = prices[(int)b];
            // Each booster gets an Icon, with its sibling IconMesh object set as the mesh to
            // disable.
            Add<UIMesh>("Icon", item.transform).meshToDisable = Add<MeshFilter>("IconMesh", item.transform).gameObject;
            shop.boosters.Add(item);
        }

        var collectionMenu = Rect("CollectionMenu", hud);
        collectionMenu.gameObject.AddComponent<CellectionMenuItemDisable>();
        var collections = Add<CollectionUIManager>("CollectionUIManager");
        collections.collectionContainer = Rect("CollectionContainer", collectionMenu).gameObject;
        collections.collectionPanelPrefab = CollectionPanel;
        var scroll = Add<SliderScrollRect>("CollectionScrollbar", collectionMenu);
        scroll.sliderHandleImage = Add<Image>("CollectionScrollbarHandle", scroll.transform);
        scroll.targetAlpha = 1;
        present.collectionsButton = Rect("CollectionsButton", hud, new Vector3(2.5f, -4.5f, 0)); // the prize flies to its x, y in front of the camera: lower right
        present.text = Label("PrizeText", hud);
        // Starts at zero scale, so the prize label isn't visible as built.
        present.text.transform.localScale = Vector3.zero;

        var shake = Rect("ShakeMeter", hud).gameObject.AddComponent<ShakeMeter>();
        // Three rising thresholds, one for each shake level, with four fill sprites, color0 to
        // color3, set below.
        shake.lowShakeThreshold = 10;
        shake.mediumShakeThreshold = 20;
        shake.highShakeThreshold = 30;
        var bar = Rect("ShakeMeterSlider", shake.transform);
        bar.sizeDelta = new Vector2(400, 40);
        shake.slider = bar.gameObject.AddComponent<Slider>();
        shake.lowLabel = Label("LowLabel", shake.transform, "LOW");
        shake.medLabel = Label("MediumLabel", shake.transform, "MEDIUM");
        shake.highLabel = Label("HighLabel", shake.transform, "HIGH");
        shake.marker1 = Add<Image>("Marker1", bar);
        shake.marker2 = Add<Image>("Marker2", bar);
        // The markers are 10 wide and as tall as the 400 x 40 bar.
        shake.marker1.rectTransform.sizeDelta = shake.marker2.rectTransform.sizeDelta = new Vector2(10, 40);
        shake.sliderImage = Add<Image>("ShakeMeterFill", bar);
        shake.color0 = Art<Sprite>("ShakeColor0");
        shake.color1 = Art<Sprite>("ShakeColor1");
        shake.color2 = Art<Sprite>("ShakeColor2");
        shake.color3 = Art<Sprite>("ShakeColor3");

        var free = Rect("FreeCoinsBar", hud).gameObject.AddComponent<FreeCoinsBar>();
        // 50 free chips take 30 minutes to fill, shown on a slider that runs to 100.
        free.minutesToFull = 30;
        free.totalCoins = 50;
        free.slider = Rect("FreeCoinsSlider", free.transform).gameObject.AddComponent<Slider>();
        free.slider.maxValue = 100;
        free.label = Label("FreeCoinsLabel", free.transform);
        var xp = Rect("XPBar", hud).gameObject.AddComponent<PlayerXPBar>();
        xp.levelText = Label("LevelText", xp.transform);
        xp.startPercentage = 0.1f;

        var done = Rect("CollectionCompletedUI", hud).gameObject.AddComponent<CollectionCompletedUI>();
        done.collectionCompletedText = Label("CollectionCompletedText", done.transform);
        done.collectionRewardText = Label("CollectionRewardText", done.transform);
        var confetti = Add<ParticleSystem>("CompletedParticles", done.transform);
        done.particleSystems = new[] { confetti };
        // The confetti system is listed once as a particle system and again, through its renderer,
        // as an emitter.
        done.particleEmitters = new[] { confetti.gameObject.AddComponent<ParticleSystemRenderer>() };
        done.prizePresentation = present;

        var messages = Rect("MessageQueue", canvas);
        var queue = messages.gameObject.AddComponent<MessageQueue>();
        queue.originPoint = Rect("MessageOrigin", messages);
        queue.messageContainer = Rect("MessageContainer", messages);
        queue.messagePrefab = Message.GetComponent<RectTransform>();
        // Six coloured fonts, each with a matching shine sprite, plus a white default.
        foreach (string c in new[] { "Orange", "Blue", "Green", "Purple", "Red", "Pink" })
            queue.fontColors.Add(new MessageFont { font = Art<Font>("MessageFont" + c), shine = Art<Sprite>("Shine" + c) });
        queue.defaultFont = new MessageFont { font = Art<Font>("MessageFontWhite"), shine = Art<Sprite>("ShineWhite") };
        for (int i = 0; i < 4; i++)
            queue.messageSpots.Add(Add<MessageSpot>("MessageSpot" + i, queue.messageContainer, new Vector3(i % 2 == 0 ? -200 : 200, i < 2 ? 300 : -100, 0)));
        queue.timeToShow = 0.5f;
        queue.hideAFter = 1.5f;
        queue.easeType = iTween.EaseType.easeOutBack;

        var tips = Rect("ToolTipManager", canvas).gameObject.AddComponent<ToolTipManager>();
        // Each tip's text is fixed here, and ToolTipManager holds one field per tip.
        tips.mainGameToolTip = Tip("MainGameToolTip", tips.transform, "TAP THE TABLE TO DROP CHIPS!");
        tips.freeChipsShopToolTip = Tip("FreeChipsShopToolTip", tips.transform, "OUT OF CHIPS? GET MORE IN THE SHOP!");
        tips.shakeToolTip = Tip("ShakeToolTip", tips.transform, "FILL THE SHAKE METER, THEN TAP IT TO SHAKE THE TABLE!");
        tips.collectionsToolTip = Tip("CollectionsToolTip", tips.transform, "PRIZES GO TO YOUR COLLECTIONS!");
        tips.boostersToolTip = Tip("BoostersToolTip", tips.transform, "SPEND GOLD ON BOOSTERS!");

        var upsell = ui.upsellAnimator.gameObject.AddComponent<UpsellButtonCorrection>();
        // The upsell buttons sit under the upsell animator's object, with the left one set to min
        // and the right one to plus.
        upsell.correctedButtons.Add(new Info { item = Rect("UpsellButtonLeft", upsell.transform), dir = Info.direction.min });
        upsell.correctedButtons.Add(new Info { item = Rect("UpsellButtonRight", upsell.transform), dir = Info.direction.plus });

        var fx = Add<ParticleSystemController>("ParticleSystemController");
        // Confetti and Fireworks are the controller's two particle systems, both made as its
        // children.
        fx.systems.Add(Add<ParticleSystem>("Confetti", fx.transform));
        fx.systems.Add(Add<ParticleSystem>("Fireworks", fx.transform));
    }
}
