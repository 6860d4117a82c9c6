/*
 * These xUnit tests play the running game scene through game code and check the rules it keeps,
 * such as damage, stars, diamonds, skills, offline pay, cooldowns and event routing. Most tests
 * first call Start, whose arguments pair key names with values; several of those names are later
 * read back through PlayerPrefs. StartLevel then opens a fight. Events sent through
 * GameController.EventDispatcher act as player input, and the asserts read HP, saved prefs and
 * panel text. Finish is the shared helper that plays a level to its result screen.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, each through the game's own code in the running scene.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void HitsLoseTheDefenceDoubleOnACritAndKeepATenthOfTheAttack()
    {
        Start(Guided);
        StartLevel();
        BaseEnemy enemy = Game.enemy;
        // Sets HP to 10000 before each hit so no hit can kill the enemy, and returns the HP lost.
        // A crit chance of 0 or 1 keeps the crit outcome fixed.
        int Hit(int attack, float crit, int kind)
        {
            Hero.critPercent = crit;
            enemy.Hp = 10000;
            GameController.EventDispatcher.DispatchEvent("attacktosky", attack, 0f, kind);
            return 10000 - enemy.Hp;
        }
        Assert.Equal(100 - enemy.PunchDefence, Hit(100, 0f, 0));
        Assert.Equal(100 - enemy.KickDefence, Hit(100, 0f, 1));
        Assert.Equal(2 * (100 - enemy.PunchDefence), Hit(100, 1f, 0));
        // With defence 40, an attack of 30 would go below zero, so the floor of a tenth applies:
        // 30 gives 3, and a crit doubles that to 6.
        enemy.PunchDefence = 40;
        Assert.Equal(3, Hit(30, 0f, 0));
        Assert.Equal(6, Hit(30, 1f, 0));
        // In exercise mode the same hit takes no HP.
        Game.gameModel = GameModel.Exercise;
        Assert.Equal(0, Hit(100, 0f, 0));
    }

    [Fact]
    public void BeforeTheFirstGuideEveryEnemyHas25HpAndEveryHitDoes5()
    {
        // Without Start(Guided) the first guide is still pending: the enemy starts at 25 HP, and
        // an attack of 500 removes only 5.
        StartLevel();
        Assert.Equal(25, Game.enemy.Hp);
        GameController.EventDispatcher.DispatchEvent("attacktosky", 500, 0f, 0);
        Assert.Equal(20, Game.enemy.Hp);
    }

    [Fact]
    public void AnUnguardedHitCostsItAll()
    {
        Start(Guided);
        StartLevel();
        int Hurt(int damage)
        {
            int hp = Hero.Hp;
            GameController.EventDispatcher.DispatchEvent("playerhurt", damage);
            // Waits at most 2 seconds, until the hero is idle with no hurt or guard flag, or the
            // hurt animation is playing.
            WaitUntil(() => HeroIdle && !Hero.isHurt && !Hero.isDefensed || Hero.animtor.GetCurrentAnimatorStateInfo(0).IsName("hurt"), 2);
            return hp - Hero.Hp;
        }
        Assert.Equal(3, Hurt(3));
        Assert.True(Hero.isHurt);
    }

    /// <summary>Finishes the chosen level with the given share of HP left; returns the diamonds the result offers.</summary>
    static int Finish(int level, float hpLeft)
    {
        Data.currentLevel = level;
        StartLevel();
        // The cast truncates, so with an HpValue of 100 a share of 0.49 leaves 49 HP.
        Hero.Hp = (int)(Hero.HpValue * hpLeft);
        Hero.ChallengeSuccess();
        WaitUntil(() => ResultShown);
        var result = Panel<ResultPanel>();
        // Diamonds count only while their icon is active; a hidden icon reads as 0.
        int diamonds = result.diamondObj.activeSelf ? int.Parse(result.diaTxt.text) : 0;
        Click("ResultPanel", "closeBtn");
        // Gives the closing panel time to leave before the next Finish starts a level.
        Wait(0.5f);
        return diamonds;
    }

    [Fact]
    public void StarsComeFromHpLeftAndOnlyABetterStarCountPaysDiamonds()
    {
        Start(Guided, "CurrentLevelData", 9, "Level1", 2);
        // Half HP earns 2 stars, and 0.49 earns 1. Each new best star pays 20, so a first finish
        // at 2 stars pays 40.
        Assert.Equal(40, Finish(2, 0.5f));
        Assert.Equal(2, PlayerPrefs.GetInt("Level2"));
        Assert.Equal(20, Finish(3, 0.49f));
        Assert.Equal(1, PlayerPrefs.GetInt("Level3"));
        // One star is below the saved 2 for Level1, so it pays nothing and the save keeps 2. Going
        // from 2 to 3 stars at 0.8 pays only 20.
        Assert.Equal(0, Finish(1, 0.49f));
        Assert.Equal(2, PlayerPrefs.GetInt("Level1"));
        Assert.Equal(20, Finish(1, 0.8f));
        Assert.Equal(3, PlayerPrefs.GetInt("Level1"));
        // The 40 + 20 + 0 + 20 paid make 80. CurrentLevelData stays 9 because every finished level
        // is below it.
        Assert.Equal(80, Data.diamondNum);
        Assert.Equal(9, Data.currentLevelData);
    }

    [Fact]
    public void OnlyEveryFifthLevelUpToTheThirtiethUnlocksASkill()
    {
        Start(Guided, "CurrentLevelData", 9);
        Finish(9, 1f);
        Assert.Equal("0,0,0,0,0,0", string.Join(",", Data.unlockSkillDatas));
        // Level 35 is a fifth level but lies past the thirtieth, so like level 9 it unlocks
        // nothing.
        Start(Guided, "CurrentLevelData", 35);
        Finish(35, 1f);
        Assert.Equal("0,0,0,0,0,0", string.Join(",", Data.unlockSkillDatas));
        Assert.False(Shown<NewSkillPanel>());
    }

    [Fact]
    public void OnlyUnlockedSkillsMatchTheEndOfTheInputAndSomeClearIt()
    {
        // Slots 1, 3 and 5 are unlocked. The input's end is matched, dashes included, and "aab"
        // matches no unlocked skill.
        Start("UnlockSkills", "1,0,1,0,1,0");
        Assert.True(Data.CheckSkill("baaa", out string name));
        Assert.Equal("boxctn", name);
        Assert.False(Data.IsClearBtnStr(name));
        Assert.True(Data.CheckSkill("aba", out name) && Data.IsClearBtnStr(name));
        Assert.True(Data.CheckSkill("b-a-a-a", out name));
        Assert.Equal("boxslq_ex", name);
        Assert.False(Data.CheckSkill("aab", out _));
    }

    [Fact]
    public void TimeAwayPaysAtMostTheCoinCapAndEightEnergyAndKeepsTheRest()
    {
        Start("PlayerLevel", 3, "OffLineDate", Stamp(DateTime.Now.AddHours(-10)), "GameTimes", 0, "GameTimesDate", Stamp(DateTime.Now.AddHours(-10)));
        // Ten hours away at level 3 pays the capped 83 coins and fills energy to 8.
        Assert.Equal("83", Panel<MainPanel>().offLineTxt.text);
        Assert.Equal(8, Data.gameTimes);
        // Ninety minutes away with 10 coins already held shows 31. After 21 more seconds it shows
        // 52, so the count keeps rising.
        Start("OffLineDate", Stamp(DateTime.Now.AddMinutes(-90)), "OffLineTime", 1780f, "OffLineCoin", 10);
        Assert.Equal("31", Panel<MainPanel>().offLineTxt.text);
        Wait(21f);
        Assert.Equal("52", Panel<MainPanel>().offLineTxt.text);
    }

    [Fact]
    public void FreeDrawsWaitOutTheirCooldownAcrossRestarts()
    {
        // The coin draw is due in 10 minutes and stays locked. The diamond draw was due a minute
        // ago, so it opens, the shop tip shows and IsFreeDia is saved as 1.
        Start(Guided, "IsFreeCoin", 0, "TargetFreeCoinTime", Stamp(DateTime.Now.AddMinutes(10)), "IsFreeDia", 0, "TargetFreeDiaTime", Stamp(DateTime.Now.AddMinutes(-1)));
        var shop = Panel<ShopPanel>();
        Assert.False(shop.freeCoinObj.activeSelf);
        Assert.True(shop.freeDiaObj.activeSelf);
        Assert.True(Panel<MainPanel>().shopTipObj.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("IsFreeDia"));
        Click("MainPanel", "restaurantBtn");
        Click("ShopPanel", "DiamondBtn");
        // The due time is saved as year-month-day-hour-minute-second joined by dashes. Drawing
        // pushes it about 360 minutes ahead.
        int[] target = PlayerPrefs.GetString("TargetFreeDiaTime").Split('-').Select(int.Parse).ToArray();
        var due = new DateTime(target[0], target[1], target[2], target[3], target[4], target[5]);
        Assert.InRange((due - DateTime.Now).TotalMinutes, 359, 361);
        Wait(1.5f);
        Assert.False(Panel<MainPanel>().shopTipObj.activeSelf);
    }

    [Fact]
    public void SellingOneOfTwoCopiesOfTheWornDrinkKeepsItOn()
    {
        Start(Guided, "DrinkEquipments", "7,7", "UsingEquipment", 7);
        Click("MainPanel", "houseBtn");
        Click("HousePanel", "Ebtn");
        // Only one of the two copies of drink 7 is sold. That sale pays 40 coins, and the hero
        // still wears the other copy.
        Click("DetailPanel", "sellBtn");
        Click("DetailPanel", "tipSureBtn");
        Assert.Equal(40, Data.coinNum);
        Assert.Equal(7, Hero.equipmentDrink.Id);
    }

    [Fact]
    public void AVibrationCoolsDownForAFrame()
    {
        // The first call records a 100 ms vibration. The second comes at once and is dropped, but
        // a call made 0.05 s later is recorded.
        Game.NativeShock(0.1f);
        Game.NativeShock();
        Assert.Equal(new long[] { 100 }, TJ.DevKit.Vibrator.Vibrations);
        Wait(0.05f);
        Game.NativeShock();
        Assert.Equal(2, TJ.DevKit.Vibrator.Vibrations.Count);
    }

    [Fact]
    public void EveryLevelNamesRealEnemiesAndEndsWithABoss()
    {
        Assert.All(Table<LevelData>.values, level =>
        {
            // Every enemy id a level lists must exist in enemyDic, and the id in Enemy10 must be a
            // boss.
            Assert.All(level.GetEnemyArray(), id => Assert.True(Game.enemyDic.ContainsKey(id)));
            Assert.True(Game.enemyDic[level.Enemy10].isBoss);
        });
    }

    [Fact]
    public void EventsReachOnlyTheListenersOfTheirNameAndType()
    {
        var events = new GameEventDispatcher();
        int total = 0;
        string text = null;
        Action<GameEvent<int>> add = e => total += e.data;
        events.AddEventListener("hit", add);
        events.AddEventListener<GameEvent<string>>("hit", e => text = e.data);
        events.AddEventListener<GameEvent<int>>("miss", e => total += 100);
        // Listeners match by name and by payload type. "hit" with 5 reaches only add, and "hit"
        // with 1, 2f, 3 adds 6, so the total becomes 11.
        events.AddEventListener<GameEvent<int, float, int>>("hit", e => total += e.first + (int)e.second + e.third);
        events.DispatchEvent("hit", 5);
        Assert.Equal((5, null), (total, text));
        events.DispatchEvent("hit", 1, 2f, 3);
        Assert.Equal(11, total);
        // Once add is removed, the next int "hit" changes nothing, while the string "hit" sets the
        // text to "x".
        events.RemoveEventListener("hit", add);
        events.DispatchEvent("hit", 5);
        events.DispatchEvent("hit", "x");
        Assert.Equal((11, "x"), (total, text));
    }
}
