// The scene, built in code as the editor would have laid it out: the Scripts object, cameras, the
// player, the enemy roster and the drinks as prefabs, the UI canvas with every panel, and the
// listeners the editor would have set. Every other serialized reference left null is filled with a
// blank object of its type (art is a blank placeholder).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OldMoatGames;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scene
{
    /// <summary>
    /// Set when Build makes the UI canvas. Child and UnderCanvas read it, so objects built before
    /// that point, such as Scripts, the cameras and the player, get no RectTransform.
    /// </summary>
    static GameObject canvas;

    /// <summary>Array sizes as the code indexes them.</summary>
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        ["GamePanel.exerciseSkillItems"] = 6, ["GamePanel.combItems"] = 6, ["GamePanel.gameStateObjs"] = 3,
        ["GamePanel.skillItems"] = 6, ["GamePanel.infoQualitySprites"] = 5, ["GamePanel.infoEnemyBDefImgs"] = 2,
        ["GamePanel.infoEnemyKDefImgs"] = 2, ["MainPanel.levelStars"] = 3, ["MainPanel.mainBGSprites"] = 3,
        ["MainPanel.combItems"] = 6, ["ShopPanel.DrinkImgs"] = 8, ["ShopPanel.drinkPoints"] = 8,
        ["ShopPanel.getRewardStars"] = 5, ["DetailPanel.qualitySprites"] = 5, ["DetailPanel.stars"] = 5,
        ["ResultPanel.stars"] = 3, ["LuckyPanel.getRewardObjs"] = 8, ["NewSkillPanel.skillItems"] = 6,
        ["BossPreview.skillImgs"] = 6, ["EquipmentItem.stars"] = 5, ["HousePanel.qualitySprites"] = 5,
        ["GameController.backgroundSprites"] = 3, ["GameController.backgroundRenders"] = 2,
    };

    /// <summary>Objects that sit inside another of the same behaviour's objects, so they show and hide with it.</summary>
    static readonly Dictionary<string, string> parents = new[]
    {
        ("ShopPanel", "getPanelTrans", "getPanel getRewardImg getRewardStars getDetailBtn getSureBtn getRePumpBtn"),
        ("LuckyPanel", "getPanelTrans", "getPanel getRewardImg getRewardObjs getSureBtn getRePumpBtn"),
        ("DetailPanel", "tipPanelTrans", "tipPanel tipGetCoinTxt tipSureBtn tipCancleBtn"),
        ("ResultPanel", "childPanel", "successPanel failPanel closeBtn"),
        ("ResultPanel", "failPanel", "failRelifeBtn failAdBtn"),
        ("ResultPanel", "successPanel", "stars coinObj diamondObj coinTxt diaTxt sucDoubleBtn"),
        ("GamePanel", "exercisePanelImg", "exercisePanel exerciseSureBtn"),
        ("GamePanel", "exerciseModelObj", "exerciseSkillItems exerciseTxt"),
        ("GamePanel", "skillPanel", "skillPanelCloseBtn skillItems emptyTipObj"),
        ("GamePanel", "infoPanel", "infoPanelCloseBtn playerRecttrans enemyRecttrans infoGuideObj equipItem infoEnmeyObj infoPlayerHpTxt infoPlayerAtkTxt infoPlayerAngerTxt infoPlayerCritTxt infoEquipInfoTxt"),
        ("GamePanel", "infoEnmeyObj", "infoEnemyHpTxt infoEnemyAtkTxt infoEnemyBDefTxt infoEnemyKDefTxt infoEnemyBDefImgs infoEnemyKDefImgs"),
        ("BossPreview", "UnLockSkillObj", "skillImgs"),
        ("SettingPanel", "settingPanelTrans", "settingPanel settingAudioOn settingAudioOff settingShockOn settingShockOff settingAudioBtn settingShockBtn settingCloseBtn"),
    }.SelectMany(p => p.Item3.Split(' ').Select(f => (p.Item1 + "." + f, p.Item2))).ToDictionary(p => p.Item1, p => p.Item2);

    /// <summary>References the game sets while it runs: they start empty.</summary>
    static readonly HashSet<string> runtime = new HashSet<string> { "enemy", "playerEquipmentDrink", "equipmentDrink", "target", "drinkItem", "spriteRenderer", "CG", "panelRoot" };

    /// <summary>
    /// Everything wired by hand comes before FillAll, so only what is still null gets a blank. The
    /// closing deactivation comes after FillAll because FillAll is what first creates objects such
    /// as exercisePanelImg and bossComingObj.
    /// </summary>
    public static void Build()
    {
        // GameData.Instance finds its component through the name Scripts, so this object must keep
        // that name.
        var scripts = new GameObject("Scripts");
        var gc = scripts.AddComponent<GameController>();
        var tool = scripts.AddComponent<ToolManager>();
        var ad = scripts.AddComponent<AdManager>();
        scripts.AddComponent<GameData>();
        scripts.AddComponent<SoundControl>();

        var cam = new GameObject("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        gc.mainCamera = cam.AddComponent<Camera>();
        var follower = cam.AddComponent<CamFollower>();
        gc.uiCamera = new GameObject("UI Camera").AddComponent<Camera>();

        var playerObj = new GameObject("Player");
        playerObj.AddComponent<SpriteRenderer>();
        Player player = playerObj.AddComponent<Player>();
        player.animtor = Animated(playerObj, Clips.Player);
        player.angerSkyObj = Child("AngerSky", playerObj, false);
        player.angerSprite = player.angerSkyObj.AddComponent<SpriteRenderer>();
        gc.player = follower.player = player;
        gc.roadPosList = new List<Vector3>();

        // The roster is listed by id. Enemy gives the four bosses (ids 11 to 14) HpPercent 2.5 and
        // AttackPercent 1.2. EnemyBoxer, id 20, is the one non-boss built with HpPercent 0.
        gc.enemyList = new List<BaseEnemy>
        {
            Enemy<EnemyBanana>(1, Clips.Enemy), Enemy<EnemyBeek>(2, Clips.Enemy), Enemy<EnemyBighorn>(3, Clips.Enemy),
            Enemy<EnemyEgg>(4, Clips.Enemy), Enemy<EnemyGarlic>(5, Clips.Enemy), Enemy<EnemyRabbit>(6, Clips.Enemy),
            Enemy<EnemyTibes>(7, Clips.Enemy), Enemy<EnemyBoss>(11, Clips.Boss, true), Enemy<EnemyBoss2>(12, Clips.Boss2, true),
            Enemy<EnemyBoss3>(13, Clips.Boss3, true), Enemy<EnemyBoss4>(14, Clips.Boss4, true),
            Enemy<EnemyBoxer>(20, Clips.Enemy, false, 0f), Enemy<EnemyWooder>(25, Clips.Enemy),
        };
        // Ids 1 to 23 in order, so drinkItems[i] holds the drink with Id i + 1. The shop and the
        // lucky panel reuse these same objects.
        gc.drinkItems = Enumerable.Range(1, 23).Select(Drink).ToList();

        tool.hurtTxtObj = Prefab("HurtText");
        Child("Text", tool.hurtTxtObj).AddComponent<TextMesh>();
        tool.coinObj = Prefab("Coin");
        tool.coinObj.AddComponent<SpriteRenderer>();
        tool.coinUIObj = Prefab("CoinUI");
        tool.coinUIObj.AddComponent<RectTransform>();
        tool.RedMark = Prefab("RedMark");
        tool.BlueMark = Prefab("BlueMark");

        new GameObject("GuidePanel").AddComponent<GuideManager>();

        // The canvas must exist before any panel is built, since Child adds a RectTransform only
        // to objects that UnderCanvas finds below it.
        canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<UIManager>();
        gc.uiCanvas = tool.canvasRecttrans = (RectTransform)canvas.transform;

        var main = Panel<MainPanel>(true);
        // levelItems keeps this order, and index 3, the Boss item, is the one that gets a
        // BossPreview; all four start inactive.
        main.levelItems = new[] { "Cleared", "Current", "Locked", "Boss" }.Select(n => (RectTransform)Child(n + "Item", main.gameObject, false).transform).ToArray();
        foreach (RectTransform item in main.levelItems) item.gameObject.AddComponent<Image>();
        main.levelItems[3].gameObject.AddComponent<BossPreview>();
        GameObject arrows = Child("Arrows", main.gameObject);
        Listen(Button(arrows, "lastLevelBtn"), main.LastLevelBtnClick);
        Listen(Button(arrows, "nextLevelBtn"), main.NextLevelBtnClick);
        // Set here so FillAll leaves it alone. Host's Blocked check refuses taps under a disabled
        // GraphicRaycaster.
        main.GR = main.gameObject.AddComponent<GraphicRaycaster>();

        var game = Panel<GamePanel>(false);
        game.attackABtn = Button(game.gameObject, "attackABtn");
        // One tap both presses and releases attack A, since a click command has no separate hold.
        Listen(game.attackABtn, () => { game.AttackABtnClick(); game.AttackABtnUp(); });
        game.attackBBtn = Button(game.gameObject, "attackBBtn");
        Listen(game.attackBBtn, game.AttackBBtnClick);
        game.airBtn = Button(game.gameObject, "airBtn");
        Listen(game.airBtn, game.AngerBtnClick);
        game.angerFillPanelObj = Child("angerFillPanelObj", game.gameObject, false);
        Listen(Button(game.angerFillPanelObj, "angerTipCloseBtn"), game.AngerTipPanelCloseClick);

        Panel<ResultPanel>(false);
        var shop = Panel<ShopPanel>(true);
        shop.drinkItems = gc.drinkItems.ToArray();
        var detail = Panel<DetailPanel>(false);
        detail.fontColors = new[] { "FFFFFF", "7CFC00", "00BFFF", "BA55D3", "FFA500" };
        var lucky = Panel<LuckyPanel>(false);
        // By Drink's star bands this keeps ids 15 to 18, four drinks.
        lucky.fourStarDrinks = gc.drinkItems.Where(d => d.StarLevel == 4).ToArray();
        lucky.ps = Child("ps", lucky.gameObject, false).AddComponent<ParticleSystem>();
        var settings = Panel<SettingPanel>(true);
        Panel<NewSkillPanel>(false);
        Panel<GymPanel>(false);
        var house = Panel<HousePanel>(false);
        house.content = Child("content", house.gameObject).transform;
        // The template sits inactive under content.
        house.itemTemplate = Child("itemTemplate", house.content.gameObject, false).AddComponent<EquipmentItem>();

        // An inactive template under the canvas. Host.State reports the text of its last shown
        // clone among the canvas's children, named Tip(Clone).
        var tip = Child("Tip", canvas, false);
        tip.AddComponent<CanvasGroup>();
        Child("Text", tip).AddComponent<Text>();
        tool.TipObj = tip;

        ad.commitPanel = (RectTransform)Child("commitPanel", canvas, false).transform;
        ad.commitBg = (RectTransform)Child("commitBg", ad.commitPanel.gameObject).transform;
        Listen(Button(ad.commitBg.gameObject, "commitBtn"), ad.CommitBtnClick);
        Listen(Button(ad.commitBg.gameObject, "laterBtn"), ad.LaterProcessing);

        new GameObject("Example").AddComponent<Example>();
        var sandbox = new GameObject("Player1");
        // The sandbox fighter stands far left of the enemies' spot at x 7.5, and its target is 3
        // units to its right, at x -27.
        sandbox.transform.position = new Vector3(-30, 0, 0);
        var player1 = sandbox.AddComponent<Player1>();
        player1.animtor = Animated(sandbox, Clips.Player1);
        player1.target = new GameObject("Player1Target").transform;
        player1.target.position = new Vector3(-27, 0, 0);

        FillAll();

        // FillAll creates its blanks active, so these are switched off here. settingShockOff is
        // hidden while settingShockOn stays shown.
        foreach (GameObject inactive in new[]
        {
            game.exercisePanelImg.gameObject, game.bossComingObj, game.angerInsertRecttrans.gameObject, shop.getPanelTrans.gameObject,
            detail.tipPanelTrans.gameObject, lucky.getPanelTrans.gameObject, settings.settingPanelTrans.gameObject,
            settings.settingShockOff, house.useMarkObj,
        })
            inactive.SetActive(false);
    }

    /// <summary>
    /// Sets the parent before UnderCanvas checks it, and sets the active state last, after any
    /// RectTransform is added.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        if (UnderCanvas(parent)) go.AddComponent<RectTransform>();
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Walks up the parent chain; when there is no canvas yet it answers false.
    /// </summary>
    static bool UnderCanvas(GameObject go) => canvas != null && (go == canvas || (go.transform.parent != null && UnderCanvas(go.transform.parent.gameObject)));

    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        Engine.MakePrefab(go);
        return go;
    }

    static Animator Animated(GameObject go, string clips)
    {
        var animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController(clips);
        return animator;
    }

    /// <summary>
    /// The prefab's name is the type name minus its first five characters, so EnemyBanana becomes
    /// Banana, which is also the enemy's Name. For a boss the hp argument is ignored, since
    /// HpPercent is then always 2.5.
    /// </summary>
    static BaseEnemy Enemy<T>(int id, string clips, bool boss = false, float hp = 1f) where T : BaseEnemy, new()
    {
        GameObject go = Prefab(typeof(T).Name.Substring(5));
        go.transform.position = new Vector3(7.5f, 1.6f, 0);
        go.AddComponent<SpriteRenderer>();
        T enemy = go.AddComponent<T>();
        enemy.ID = id;
        enemy.Name = go.name;
        enemy.isBoss = boss;
        enemy.HpPercent = boss ? 2.5f : hp;
        enemy.AttackPercent = boss ? 1.2f : 1f;
        enemy.animtor = Animated(go, clips);
        return enemy;
    }

    /// <summary>Drinks by id: 1★ ids 1-5, 2★ 6-10, 3★ 11-14, 4★ 15-18, 5★ 19-23; each star adds to every stat.</summary>
    static DrinkItem Drink(int id)
    {
        GameObject go = Prefab("Drink" + id);
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>("Drink/" + id);
        var d = go.AddComponent<DrinkItem>();
        // Star level from the id bands; for example, id 12 falls in 11 to 14 and gets star 3.
        int star = id <= 5 ? 1 : id <= 10 ? 2 : id <= 14 ? 3 : id <= 18 ? 4 : 5;
        d.Id = id;
        d.Name = "饮料" + id;
        d.Code = "drink" + id;
        d.StarLevel = star;
        // star * 5 is an integer before the float division, so star 3 gives 15 / 100f = 0.15 for
        // all three stats. With star 3, Crit is 6 / 100f = 0.06 and CombLenght takes the table's
        // third entry, 4.
        d.HpPercent = d.AttackPercent = d.RagePercent = star * 5 / 100f;
        d.Crit = star * 2 / 100f;
        d.CombLenght = new[] { 3, 4, 4, 5, 6 }[star - 1];
        d.description = star + "星饮料";
        return d;
    }

    /// <summary>
    /// The CanvasGroup and the Root child exist before T is added because BasePanel.Awake reads the
    /// CanvasGroup and takes child 0 as panelRoot; Root is the first child made, so it is that
    /// child. CG and panelRoot are in the runtime set, so FillAll leaves them for Awake to set.
    /// </summary>
    static T Panel<T>(bool active) where T : BasePanel, new()
    {
        var go = Child(typeof(T).Name, canvas, active);
        go.AddComponent<CanvasGroup>();
        Child("Root", go);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The Image added with the Button serves as its graphic. Host finds such buttons by this
    /// object name.
    /// </summary>
    static Button Button(GameObject parent, string name)
    {
        GameObject go = Child(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static void Listen(Button button, Action action) => button.onClick.AddListener(action);

    /// <summary>Gives every null serialized reference of the game's behaviours a blank object of its type.</summary>
    static void FillAll()
    {
        // Starts from every game behaviour in the scene. Blank enqueues each MonoBehaviour it
        // creates, so blanks get their own fields filled too. The loop ends once no new behaviours
        // appear.
        var queue = new Queue<MonoBehaviour>(Engine.Components.OfType<MonoBehaviour>().Where(c => c.GetType().Assembly == typeof(GameController).Assembly));
        while (queue.Count > 0)
        {
            MonoBehaviour c = queue.Dequeue();
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                Fill(c, f, queue);
        }
    }

    /// <summary>
    /// Returns the GameObject that the field ends up pointing at, which lets a field listed in
    /// parents be built inside its parent field's object. Parents are filled first, recursively:
    /// ResultPanel.failRelifeBtn goes under failPanel, which goes under childPanel, which goes
    /// under the panel itself.
    /// </summary>
    static GameObject Fill(MonoBehaviour c, FieldInfo f, Queue<MonoBehaviour> queue)
    {
        object value = f.GetValue(c);
        // A field that is already set is kept, and a runtime name stays null. Either way, the
        // caller gets that field's object, or null.
        if (runtime.Contains(f.Name) || value != null) return (value as Component)?.gameObject ?? value as GameObject;
        GameObject owner = c.gameObject;
        if (parents.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string parent)) owner = Fill(c, c.GetType().GetField(parent), queue);
        Type t = f.FieldType;
        if (typeof(Object).IsAssignableFrom(t))
            f.SetValue(c, Blank(t, owner, f.Name, queue));
        else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()) && sizes.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int n))
        {
            // Only arrays listed in sizes are made. Each element is named after the field plus its
            // index, so ResultPanel.stars becomes stars0 to stars2.
            Array a = Array.CreateInstance(t.GetElementType(), n);
            for (int i = 0; i < n; i++) a.SetValue(Blank(t.GetElementType(), owner, f.Name + i, queue), i);
            f.SetValue(c, a);
        }
        return (f.GetValue(c) as Component)?.gameObject ?? f.GetValue(c) as GameObject;
    }

    /// <summary>
    /// Sprites are loaded from Resources at owner name/field name rather than created. GameObject
    /// fields get the bare child. Transform and RectTransform fields get a child with an Image and
    /// return its transform. Buttons also get an Image as their graphic. Any other type is added as
    /// a component on the new child.
    /// </summary>
    static Object Blank(Type t, GameObject owner, string name, Queue<MonoBehaviour> queue)
    {
        if (t == typeof(Sprite)) return Resources.Load<Sprite>(owner.name + "/" + name);
        GameObject go = Child(name, owner);
        if (t == typeof(GameObject)) return go;
        // A child under the canvas already has a RectTransform from Child, so one is added only
        // elsewhere.
        if (t == typeof(RectTransform) && go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
        if (t == typeof(Transform) || t == typeof(RectTransform)) { go.AddComponent<Image>(); return go.transform; }
        if (t == typeof(Button)) go.AddComponent<Image>();
        Component c = go.AddComponent(t);
        if (c is MonoBehaviour mb) queue.Enqueue(mb);
        return c;
    }
}
