using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs of the main menu and its screens, the keys, pause, the SDK and the sandbox (JOBS.md).</summary>
public class MenuJobTests : GameTest
{
    [Fact]
    public void LaunchShowsTheMenuWithTheSavesAndTheWornDrink()
    {
        Start("CoinNum", 120, "DiamondNum", 30, "DrinkEquipments", "19", "UsingEquipment", 19, "Level1", 2);
        var menu = Panel<MainPanel>();
        Assert.True(Shown<MainPanel>());
        // Energy starts full at 8/8 when no energy save exists.
        Assert.Equal(("120", "30", "8/8"), (menu.coinTxt.text, menu.diamondTxt.text, menu.gameTimesTxt.text));
        Assert.Equal("第1关", menu.levelTxt.text);
        Assert.Equal("LevelBoss/11", menu.previewImg.sprite.name);
        Assert.Equal(2, menu.levelStars.Count(s => s.enabled));
        // Wearing drink 19 gives 6 combo slots, against the 3 of a hero without a drink.
        Assert.Equal(6, menu.combItems.Count(i => i.enabled));
        Assert.Same(menu.mainBGSprites[0], menu.mainBGImg.sprite);
        Assert.Equal(19, Hero.equipmentDrink.Id);
        // Drink 19 raises Hp from the base 700 to 875.
        Assert.Equal(875, Hero.HpValue);
    }

    [Fact]
    public void LevelArrowsMoveTheChoiceWrapAndPlayOnlyReachedLevels()
    {
        // Levels 1 and 2 are reached.
        Start("CurrentLevelData", 2);
        var menu = Panel<MainPanel>();
        Click("MainPanel", "nextLevelBtn");
        Assert.Equal("第3关", menu.levelTxt.text);
        // Level 3 can be viewed but not played.
        Assert.False(menu.playBtn.interactable);
        Click("MainPanel", "lastLevelBtn");
        Click("MainPanel", "lastLevelBtn");
        Assert.True(menu.playBtn.interactable);
        Click("MainPanel", "lastLevelBtn");
        // Going back from level 1 wraps to level 40.
        Assert.Equal(("第40关", "LevelBoss/14"), (menu.levelTxt.text, menu.previewImg.sprite.name));
        Click("MainPanel", "nextLevelBtn");
        // Going forward from 40 wraps back to level 1.
        Assert.Equal(1, Data.currentLevel);
        Assert.True(menu.playBtn.interactable);
    }

    [Fact]
    public void IdleCoinsBuildUpWhileClosedAndAreClaimedOnce()
    {
        // Quitting writes OffLineDate, and the save is then back-dated by two hours before reload.
        Run("quit");
        Save("OffLineDate", Stamp(DateTime.Now.AddHours(-2)));
        Host.Load();
        var menu = Panel<MainPanel>();
        // Two hours away pay 42 coins, the same rate as the 21 for one hour in the pause test.
        Assert.Equal("42", menu.offLineTxt.text);
        Click("MainPanel", "offLineBtn");
        Assert.Equal(42, Data.coinNum);
        Assert.Equal("0", menu.offLineTxt.text);
        Click("MainPanel", "offLineBtn");
        // A second claim shows the no-coins tip and pays nothing.
        Assert.Equal("无金币可领取", Tip);
        Assert.Equal(42, Data.coinNum);
    }

    [Fact]
    public void EnergyRefillsOneEveryFiveMinutesAlsoWhileClosed()
    {
        // Five energy, last saved 700 s ago with a timer value of 100.
        Start("GameTimes", 5, "GameTimesDate", Stamp(DateTime.Now.AddSeconds(-700)), "GameTimesTime", 100f);
        // The time away has already refilled two energy before any waiting.
        Assert.Equal(7, Data.gameTimes);
        Assert.Equal("7/8", Panel<MainPanel>().gameTimesTxt.text);
        Wait(95f);
        Assert.Equal(7, Data.gameTimes);
        // The next refill lands between 95 and 105 seconds after load, reaching the cap of 8.
        Wait(10f);
        Assert.Equal("8/8", Panel<MainPanel>().gameTimesTxt.text);
    }

    [Fact]
    public void ShopDrawsAreFreeThenCostAndTheAdRedrawSwapsTheDrink()
    {
        Start(Guided, "CoinNum", 200, "DiamondNum", 200);
        Click("MainPanel", "restaurantBtn");
        var shop = Panel<ShopPanel>();
        Click("ShopPanel", "freeBtn");
        Wait(1.5f);
        Assert.True(shop.getPanelTrans.gameObject.activeSelf);
        Assert.Single(Data.drinkEquipments);
        // The free draw clears IsFreeCoin and starts the free timer.
        Assert.Equal(0, PlayerPrefs.GetInt("IsFreeCoin", 1));
        Assert.True(shop.freeTimerObj.activeSelf);

        Click("ShopPanel", "getRePumpBtn");
        Wait(2f);
        // The ad redraw replaces the drawn drink instead of adding one, and the coins end at 0.
        Assert.Single(Data.drinkEquipments);
        Assert.Equal(0, Data.coinNum);
        Click("ShopPanel", "getSureBtn");
        Wait(0.5f);
        Click("ShopPanel", "freeBtn");
        // With no coins, the coin draw shows the coin-shortage tip.
        Assert.Equal("金币不足", Tip);

        Click("ShopPanel", "DiamondBtn");
        Wait(1.5f);
        Click("ShopPanel", "getSureBtn");
        Click("ShopPanel", "DiamondBtn");
        Wait(1.5f);
        Assert.Equal(3, Data.drinkEquipments.Count);
        // Two diamond draws spend all 200 diamonds and bring the total to 3 drinks.
        Assert.Equal(0, Data.diamondNum);
        Click("ShopPanel", "getRePumpBtn");
        Wait(0.5f);
        Assert.Equal("钻石不足", Tip);
        // The redraw now shows the diamond-shortage tip and does not replace a drink.
        Assert.Equal(3, Data.drinkEquipments.Count);
    }

    [Fact]
    public void EquippingADrinkChangesTheStatsAndSellingPaysAndTakesItOff()
    {
        Start(Guided, "DrinkEquipments", "19");
        Click("MainPanel", "houseBtn");
        Click("HousePanel", "Ebtn");
        Click("DetailPanel", "useBtn");
        // Drink 19 gives 875 Hp, 118 attack and 6 combo slots, along with rage and crit rates.
        Assert.Equal((875, 118, 6), (Hero.HpValue, Hero.AttackValue, Data.combTimes));
        Assert.Equal(0.75f, Hero.angerPercent, 3);
        Assert.Equal(0.15f, Hero.critPercent, 3);

        // After a reload, drink 19 is still worn.
        Host.Load();
        Assert.Equal(19, Hero.equipmentDrink.Id);
        Click("MainPanel", "houseBtn");
        Click("HousePanel", "Ebtn");
        Click("DetailPanel", "sellBtn");
        Assert.Equal("2500", Panel<DetailPanel>().tipGetCoinTxt.text);
        Click("DetailPanel", "tipSureBtn");
        Assert.Equal(2500, Data.coinNum);
        Assert.Empty(Data.drinkEquipments);
        Assert.Null(Hero.equipmentDrink);
        // Selling pays 2500 coins, removes the drink and takes it off, so the stats return to 700
        // Hp and 3 slots.
        Assert.Equal((700, 3), (Hero.HpValue, Data.combTimes));
    }

    [Fact]
    public void TheHouseListsOwnedDrinksMarksTheWornOneAndOpensDetails()
    {
        Start(Guided, "DrinkEquipments", "3,12", "UsingEquipment", 12);
        Click("MainPanel", "houseBtn");
        var house = Panel<HousePanel>();
        var items = house.content.Descendants().Select(t => t.GetComponent<EquipmentItem>()).Where(i => i != null && i.gameObject.activeSelf).ToList();
        // Owned drinks are listed in save order.
        Assert.Equal(new[] { 3, 12 }, items.Select(i => i.drinkItem.Id));
        Assert.True(house.useMarkObj.activeSelf);
        // The worn mark sits on drink 12, the second item.
        Assert.Equal(items[1].transform.position, house.useMarkObj.transform.position);
        Assert.Equal(3, items[1].stars.Count(s => s.enabled));
        Click("HousePanel", "Ebtn");
        Assert.True(Shown<DetailPanel>());
        Assert.Equal(3, Panel<DetailPanel>().drinkItem.Id);
        // The trailing 2 picks the second Ebtn, which opens drink 12 and its Hp bonus.
        Run("click HousePanel Ebtn 2");
        Assert.Equal("生命+15%", Panel<DetailPanel>().hpTxt.text);
    }

    [Fact]
    public void TheGymRaisesHpAndAttackForCoins()
    {
        Start(Guided, "CoinNum", 120);
        Click("MainPanel", "factoryBtn");
        var gym = Panel<GymPanel>();
        Click("GymPanel", "hpBuyBtn");
        // One Hp upgrade costs 50 coins, takes 120 to 70 and adds 100 Hp.
        Assert.Equal((70, 2, 800), (Data.coinNum, Data.hpLevel, Hero.HpValue));
        Assert.Equal("800", gym.hpTxt.text);
        Click("GymPanel", "atkBuyBtn");
        // One attack upgrade costs 50 more and raises attack from 95 to 110.
        Assert.Equal((20, 2, 110), (Data.coinNum, Data.attackLevel, Hero.AttackValue));
        Click("GymPanel", "hpBuyBtn");
        // With 20 coins left, the next Hp upgrade is refused with a tip, and the saved level stays
        // 2.
        Assert.Equal("金币不足", Tip);
        Assert.Equal((20, 2), (Data.coinNum, Data.hpLevel));
        Assert.Equal(2, PlayerPrefs.GetInt("HpLevel"));
    }

    /// <summary>What each slot of the wheel gives: coins, diamonds, energy, or a drink (slot 0).</summary>
    static readonly (int coins, int diamonds, int energy)[] WheelRewards = { (0, 0, 0), (0, 150, 0), (500, 0, 0), (0, 0, 3), (100, 0, 0), (0, 0, 1), (0, 50, 0), (50, 0, 0) };

    /// <summary>Spins, claims with the given button and checks the slot's reward came, times over, for the cost.</summary>
    static void Spin(string button, string claim, int times, int cost)
    {
        var before = (Data.coinNum, Data.diamondNum, Data.gameTimes, Data.drinkEquipments.Count);
        Click("LuckyPanel", button);
        // Waits 7.5 s for the wheel to stop before reading the result.
        Wait(7.5f);
        // The slot is the index of the one reward object left visible.
        int slot = Array.FindIndex(Panel<LuckyPanel>().getRewardObjs, o => o.activeSelf);
        Click("LuckyPanel", claim);
        var r = WheelRewards[slot];
        // The cost is taken once, but the reward is multiplied: an ad spin claimed with the double
        // button on slot 2 adds 1000 coins. A drink slot adds one drink per multiple.
        Assert.Equal((before.coinNum - cost + r.coins * times, before.diamondNum + r.diamonds * times, before.gameTimes + r.energy * times, before.Count + (slot == 0 ? times : 0)),
            (Data.coinNum, Data.diamondNum, Data.gameTimes, Data.drinkEquipments.Count));
    }

    [Fact]
    public void TheWheelGrantsARewardDoublesItByAdAndGivesFiveAdSpinsADay()
    {
        Start(Guided, "CoinNum", 200);
        Click("MainPanel", "luckyBtn");
        var lucky = Panel<LuckyPanel>();
        Assert.Equal("5", lucky.FreeTimesTxt.text);
        // A bought spin costs all 200 coins.
        Spin("buyBtn", "getSureBtn", 1, 200);
        Wait(0.5f);
        Spin("adBtn", "getRePumpBtn", 2, 0);
        // The ad spin uses up one of the five daily free spins.
        Assert.Equal("4", lucky.FreeTimesTxt.text);

        Start(Guided, "FreeLuckyTime", DateTime.Now.AddDays(-1).ToString("yyyy-M-d"), "FreeTimes", 0);
        Click("MainPanel", "luckyBtn");
        // A FreeTimes of 0 saved on an earlier day resets to 5.
        Assert.Equal("5", Panel<LuckyPanel>().FreeTimesTxt.text);
        Start(Guided, "FreeLuckyTime", DateTime.Now.ToString("yyyy-M-d"), "FreeTimes", 0);
        Click("MainPanel", "luckyBtn");
        Click("LuckyPanel", "adBtn");
        // With 0 saved today, the ad spin is refused with a tip.
        Assert.Equal("免费次数不足", Tip);
    }

    [Fact]
    public void SoundCanBeSwitchedOffAndStaysOffAndTheVibrationIconSwaps()
    {
        Click("MainPanel", "settingBtn");
        var settings = Panel<SettingPanel>();
        Assert.True(settings.settingPanelTrans.gameObject.activeSelf && settings.settingAudioOn.activeSelf);
        Click("SettingPanel", "settingAudioBtn");
        Assert.True(settings.settingAudioOff.activeSelf);
        // Switching audio off saves SoundOpen as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOpen"));
        int played = AudioSource.Played.Count;
        Click("MainPanel", "luckyBtn");
        // Opening another panel with audio off adds nothing to the played sounds.
        Assert.Equal(played, AudioSource.Played.Count);
        Click("SettingPanel", "settingShockBtn");
        Assert.True(settings.settingShockOff.activeSelf && !settings.settingShockOn.activeSelf);

        Host.Load();
        // After a reload, the saved setting keeps the listener volume at 0.
        Assert.Equal(0f, AudioListener.volume);
        Click("MainPanel", "settingBtn");
        Assert.True(Panel<SettingPanel>().settingAudioOff.activeSelf);
    }

    [Fact]
    public void TheDailyCheckInRewardsOnceADay()
    {
        Click("MainPanel", "qianDaoBtn");
        // The first check-in of the day pays 100 coins.
        Assert.Equal(100, Data.coinNum);
        Click("MainPanel", "qianDaoBtn");
        Assert.Equal(100, Data.coinNum);
        // A second check-in the same day shows a tip and pays nothing.
        Assert.Equal("今天已经签到过了", Tip);

        Start("QianDaoDate", DateTime.Now.AddDays(-1).ToString("yyyy-M-d"));
        Click("MainPanel", "qianDaoBtn");
        // A check-in dated yesterday allows a new one today.
        Assert.Equal(100, Data.coinNum);
    }

    [Fact]
    public void UCyclesTheBackgroundAndEscapeQuitsSavingIdleAndEnergyData()
    {
        Press("U");
        // U moves both the level background and the menu background to their second sprite.
        Assert.Same(Game.backgroundSprites[1], Game.backgroundRenders[0].sprite);
        Assert.Same(Panel<MainPanel>().mainBGSprites[1], Panel<MainPanel>().mainBGImg.sprite);
        Assert.Equal("", PlayerPrefs.GetString("OffLineDate"));
        Press("Escape");
        Assert.True(Engine.QuitRequested);
        // Escape asks the engine to quit and writes both the idle and energy dates on the way out.
        Assert.NotEqual("", PlayerPrefs.GetString("OffLineDate"));
        Assert.NotEqual("", PlayerPrefs.GetString("GameTimesDate"));
    }

    [Fact]
    public void PausingSavesTheMenuDataAndResumingReadsItBack()
    {
        Run("pause");
        // Pausing writes the idle date just as quitting does.
        Assert.NotEqual("", PlayerPrefs.GetString("OffLineDate"));
        Save("OffLineDate", Stamp(DateTime.Now.AddHours(-1)));
        Run("resume");
        // On resume the back-dated hour is read again and shows 21 coins.
        Assert.Equal("21", Panel<MainPanel>().offLineTxt.text);
    }

    class OnlineConfig { public int level = 0; public string name = ""; }

    [Fact]
    public void RemoteConfigAndTheSdkCallsWork()
    {
        // The key "name" appears twice; the later "b" wins.
        TJCfg.onlineParam = "[{\"key\":\"level\",\"value\":3},{\"key\":\"name\",\"value\":\"a\"},{\"key\":\"name\",\"value\":\"b\"}]";
        var config = TJCfg.GetOnlineParam<OnlineConfig>();
        Assert.Equal((3, "b"), (config.level, config.name));
        TJCfg.SetModuleState("gdt", "off");
        Assert.False(TJCfg.GetModuleState(TJCfg.ModuleType.gdt));
        // Only the module set off is off, and an untouched module still reads on.
        Assert.True(TJCfg.GetModuleState(TJCfg.ModuleType.hutui));

        var button = new GameObject("ad");
        Assert.False(Game.AdObjActive(button));
        Environment.SetEnvironmentVariable("VELMENEX_SHIELD", "1");
        // With the shield on, AdObjActive reports true and hides the object. The setting is
        // cleared in finally so it cannot reach other tests.
        try { Assert.True(Game.AdObjActive(button)); }
        finally { Environment.SetEnvironmentVariable("VELMENEX_SHIELD", null); }
        Assert.False(button.activeSelf);

        Start(Guided);
        StartLevel();
        Assert.Contains(VELMENEX.GSA.Api.Recorded, r => r.call == "Event start_game");
        // Beating the first enemy moves levelEnemyIndex to 2, by which point level 1's first stage
        // has been started and finished in the analytics record.
        Fight(() => Game.levelEnemyIndex == 2);
        Assert.Contains(VELMENEX.GSA.Api.Recorded, r => r.call == "LevelStart Level1-1");
        Assert.Contains(VELMENEX.GSA.Api.Recorded, r => r.call == "LevelFinish Level1-1");
    }

    [Fact]
    public void TheSandboxScriptsJumpSetStatesAndLogHitsInRange()
    {
        var example = GameObject.Find("Example").transform;
        Press("T");
        Wait(0.6f);
        // T makes the Example object jump to a fixed point within 0.6 s.
        Assert.Equal(new Vector3(3.82f, 3.75f, 0), example.position);

        var player1 = GameObject.Find("Player1").GetComponent<Player1>();
        Run("hold RightArrow");
        // Holding the right arrow runs, and releasing it returns to Idle.
        Assert.True(player1.animtor.GetCurrentAnimatorStateInfo(0).IsName("run"));
        Run("release RightArrow");
        Assert.True(player1.animtor.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Press("RightShift");
        Press("Keypad1");
        // RightShift and Keypad1 each log a hit that names its target.
        Assert.Contains("拳击Player1Target", Debug.Lines);
        Assert.Contains("脚踢Player1Target", Debug.Lines);
    }
}
