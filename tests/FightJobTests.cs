using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The jobs played inside a level (JOBS.md 3-10, 20, 21).</summary>
public class FightJobTests : GameTest
{
    [Fact]
    public void PlayingALevelToVictoryRewardsAndUnlocksTheNext()
    {
        Start(Guided);
        StartLevel();
        // A fresh save shows 8/8 energy on the menu, as the launch test checks, so entering a
        // level leaves 7.
        Assert.Equal(7, Data.gameTimes);
        // Fight counters by default, so the hero is expected to win level 1 from the first round.
        Fight(() => ResultShown);

        var result = Panel<ResultPanel>();
        int stars = result.stars.Count(s => s.enabled);
        Assert.True(result.successPanel.activeSelf);
        // The level's saved star count under "Level1" matches the stars lit on the result panel.
        Assert.Equal(PlayerPrefs.GetInt("Level1"), stars);
        Assert.Equal("4", result.coinTxt.text);
        // Diamonds are 20 per star, so a two-star win shows "40".
        Assert.Equal((stars * 20).ToString(), result.diaTxt.text);
        // Winning level 1 moves the reached level on to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevelData"));
        Assert.Contains(AudioSource.Played, p => p.clip == "Sound/警报");
        Click("ResultPanel", "closeBtn");
        // Closing adds the 4 shown coins on top of Data.levelCoinNum.
        Assert.Equal(Data.levelCoinNum + 4, Data.coinNum);
        Assert.Equal(stars * 20, Data.diamondNum);
        Assert.True(Shown<MainPanel>());
        Assert.Equal("第2关", Panel<MainPanel>().levelTxt.text);
    }

    /// <summary>Fights on to the next enemy attack and guards with the key its mark calls for, or the other one.</summary>
    static int Guard(bool matching)
    {
        // Waits for a defence turn with the hero idle, so the key press lands as a guard and not
        // as part of a combo.
        Fight(() => Hero.fightState == FightState.Defense && GamePanel.isDefense && HeroIdle);
        BaseEnemy enemy = Game.enemy;
        int hp = Hero.Hp;
        // Waits until the enemy animator is in "attack" or "attack2", so the key is pressed while
        // the blow is under way.
        WaitUntil(() => enemy.animtor.GetCurrentAnimatorStateInfo(0).IsName("attack") || enemy.animtor.GetCurrentAnimatorStateInfo(0).IsName("attack2"));
        // A defenseAtkType of 1 calls for J and any other type calls for K. With type 1 and
        // matching false, K is pressed.
        Press((GamePanel.defenseAtkType == 1) == matching ? "J" : "K");
        WaitUntil(() => Hero.Hp < hp);
        // The damage taken is the drop in the hero's Hp once the blow lands.
        return hp - Hero.Hp;
    }

    [Fact]
    public void BlockingCostsAQuarterOrHalfAndACounterKnocksTheEnemyBack()
    {
        Start(Guided);
        StartLevel();
        // A matching guard takes a quarter of the enemy's attack, in integer division, so an
        // AttackValue of 90 costs 22.
        Assert.Equal(Game.enemy.AttackValue / 4, Guard(true));
        Assert.NotEmpty(TJ.DevKit.Vibrator.Vibrations);
        // The wrong key still blocks, but it costs half the attack.
        Assert.Equal(Game.enemy.AttackValue / 2, Guard(false));

        Fight(() => Hero.fightState == FightState.Defense && GamePanel.isDefense && HeroIdle);
        BaseEnemy enemy = Game.enemy;
        // Pressing only once the enemy can be hit turns the guard into a counter rather than a
        // block.
        WaitUntil(() => enemy.isCanAttacked);
        int enemyHp = enemy.Hp, hp = Hero.Hp;
        Press(GamePanel.defenseAtkType == 1 ? "J" : "K");
        Wait(0.3f);
        // Within 0.3 s the counter pushes the enemy more than one unit past its starting x.
        Assert.True(enemy.transform.position.x > enemy.initPos.x + 1f);
        // The counter deals the hero's full attack, and the enemy's Hp stops at 0.
        Assert.Equal(System.Math.Max(enemyHp - Hero.AttackValue, 0), enemy.Hp);
        Wait(1f);
        // A second later the hero has lost nothing, so the counter also avoided the enemy's blow.
        Assert.Equal(hp, Hero.Hp);
    }

    [Fact]
    public void LosingOffersRevivalsAndClosingGoesToTheGym()
    {
        // Level 40 with 49 diamonds, one short of the 50 that a diamond revival takes below.
        Start(Guided, "CurrentLevelData", 40, "DiamondNum", 49);
        StartLevel();
        // Without counters the hero only blocks, so the fight ends in defeat.
        Fight(() => ResultShown, counter: false);
        var result = Panel<ResultPanel>();
        Assert.True(result.failPanel.activeSelf);
        Assert.Equal(0, Hero.Hp);

        // With 49 diamonds the diamond revival does nothing: the result stays up and no diamonds
        // are spent.
        Click("ResultPanel", "failRelifeBtn");
        Assert.True(ResultShown);
        Assert.Equal(49, Data.diamondNum);

        Click("ResultPanel", "failAdBtn");
        Wait(0.5f);
        Assert.False(Shown<ResultPanel>());
        Assert.Equal(Hero.HpValue, Hero.Hp);

        Data.diamondNum = 50;
        Fight(() => ResultShown, counter: false);
        Click("ResultPanel", "failRelifeBtn");
        // With exactly 50 diamonds the revival spends them all and restores full Hp.
        Assert.Equal(0, Data.diamondNum);
        Assert.Equal(Hero.HpValue, Hero.Hp);
        Wait(0.5f);

        Fight(() => ResultShown, counter: false);
        // After a third loss, closing opens the gym on top of the menu.
        Click("ResultPanel", "closeBtn");
        Wait(0.5f);
        Assert.True(Shown<MainPanel>() && Shown<GymPanel>());
    }

    [Fact]
    public void TheAdDoublesTheRewardOnClose()
    {
        Start(Guided);
        StartLevel();
        Fight(() => ResultShown);
        int coins = Data.coinNum, diamonds = Data.diamondNum;
        int reward = int.Parse(Panel<ResultPanel>().diaTxt.text);
        Click("ResultPanel", "sucDoubleBtn");
        // The ad doubles the 4 level coins to 8 and pays twice the shown diamonds. The menu
        // returns without a separate close.
        Assert.Equal(coins + 8, Data.coinNum);
        Assert.Equal(diamonds + 2 * reward, Data.diamondNum);
        Assert.True(Shown<MainPanel>());
    }

    [Fact]
    public void RageFillsEachRoundAndTheRageMoveHits()
    {
        // Level 2 is played here.
        Start(Guided, "CurrentLevelData", 2);
        StartLevel();
        Fight(() => Hero.fightState == FightState.Defense);
        // One round of attacks ends in a defence turn with rage at 15.
        Assert.Equal(15f, Hero.anger);
        // The enemy must be at full Hp so that the damage check below can only come from the rage
        // move.
        Fight(() => Hero.anger >= 100f && Hero.fightState == FightState.Ready && HeroIdle && Game.enemy.Hp > 0 && Game.enemy.Hp == Game.enemy.HpValue);
        Assert.True(Panel<GamePanel>().airBtn.interactable);
        Press("J");
        // J opens a combo; Space is pressed only once the hero is in its skill state and between
        // attacks.
        WaitUntil(() => Hero.isSkill && !Hero.isAttack);
        int enemyHp = Game.enemy.Hp;
        Press("Space");
        // Rage empties the moment the move is triggered, before the animation plays.
        Assert.Equal(0f, Hero.anger);
        WaitUntil(() => Hero.animtor.GetCurrentAnimatorStateInfo(0).IsName("anger"), 2);
        WaitUntil(() => !Hero.isAttack, 3);
        // The enemy may be destroyed by the move, which is why null counts as a hit.
        Assert.True(Game.enemy == null || Game.enemy.Hp < enemyHp);
        Assert.False(Panel<GamePanel>().airBtn.interactable);
    }

    /// <summary>Presses a key as soon as the next press of a combo is taken.</summary>
    static void Combo(params string[] keys)
    {
        foreach (string key in keys)
        {
            // Each key waits up to 3 s for the moment a combo press is accepted. Pressing any
            // earlier would be ignored or would break the combo.
            WaitUntil(() => Hero.isSkill && Hero.isAttackAnim && !Hero.isAttack && Hero.isCanAttack && (Hero.fightState == FightState.Attack || HeroIdle), 3);
            Press(key);
        }
    }

    [Fact]
    public void AnUnlockedSkillPlaysItsMoveAndALockedOneDoesNot()
    {
        // UnlockSkills marks only the fourth skill as unlocked.
        Start(Guided, "UnlockSkills", "0,0,0,1,0,0");
        StartLevel();
        int enemyHp = Game.enemy.Hp;
        Combo("K", "J", "K");
        // The unlocked K, J, K combo fires its skill, and the stored combo string is cleared.
        Assert.Equal("", Hero.combskill);
        WaitUntil(() => Hero.animtor.GetCurrentAnimatorStateInfo(0).IsName("kickshun"), 2);
        WaitUntil(() => !Hero.isAttack, 3);
        Assert.True(Game.enemy.Hp < enemyHp);

        Start(Guided);
        StartLevel();
        Combo("K", "J", "K");
        // With nothing unlocked, the same presses stay stored as "bab", the combo counter and its
        // fill go to zero, and no skill fires.
        Assert.Equal(("bab", 0, 0f), (Hero.combskill, GamePanel.combTimes, Panel<GamePanel>().combImg.fillAmount));
        bool played = false;
        // Steps 90 frames by hand, so a "kickshun" state on any one frame would be seen.
        for (int i = 0; i < 90; i++) { Engine.Step(Host.FrameTime); played |= Hero.animtor.GetCurrentAnimatorStateInfo(0).IsName("kickshun"); }
        Assert.False(played);
    }

    [Fact]
    public void ClearingLevelFiveUnlocksASkillToPractise()
    {
        Start(Guided, "CurrentLevelData", 5);
        StartLevel();
        Fight(() => ResultShown);
        // Clearing level 5 unlocks the first skill slot.
        Assert.Equal("1", Data.unlockSkillDatas[0]);
        Click("ResultPanel", "closeBtn");
        Wait(0.5f);
        var skill = Panel<NewSkillPanel>();
        Assert.True(Shown<NewSkillPanel>() && skill.skillItems[0].activeSelf);

        Click("NewSkillPanel", "exerciseBtn");
        Wait(0.5f);
        var game = Panel<GamePanel>();
        Assert.Equal(GameModel.Exercise, Game.gameModel);
        // Practice mode fights the enemy with ID 25.
        Assert.Equal(25, Game.enemy.ID);
        for (int round = 1; round <= 3; round++)
        {
            WaitUntil(() => Hero.fightState == FightState.Ready && HeroIdle && !GamePanel.isNextRound, 5);
            Combo("J", "J", "J");
            // Each round needs a J, J, J combo, counted in exerciseSuccessTimes before the next
            // round may start.
            WaitUntil(() => GamePanel.exerciseSuccessTimes == round, 3);
        }
        Assert.Equal("(3/3)", game.exerciseTxt.text);
        WaitUntil(() => game.exercisePanelImg.gameObject.activeSelf, 5);
        Click("GamePanel", "exerciseSureBtn");
        Wait(0.5f);
        Assert.True(Shown<MainPanel>());
        // Confirming the practice result goes back to the menu and normal mode.
        Assert.Equal(GameModel.Normal, Game.gameModel);
    }

    [Fact]
    public void TheInfoAndSkillBooksShowStatsAndCloseLeavesTheLevel()
    {
        Start(Guided, "UnlockSkills", "0,1,0,0,0,0");
        StartLevel();
        var game = Panel<GamePanel>();
        Click("GamePanel", "infoBookBtn");
        Assert.True(game.infoPanel.gameObject.activeSelf);
        // Without a drink and with level-1 stats, the hero shows 700 Hp and 95 attack.
        Assert.Equal("700", game.infoPlayerHpTxt.text);
        Assert.Equal("95", game.infoPlayerAtkTxt.text);
        Assert.Equal(Game.enemy.HpValue.ToString(), game.infoEnemyHpTxt.text);
        Assert.Equal(Game.enemy.PunchDefence.ToString(), game.infoEnemyBDefTxt.text);
        Click("GamePanel", "infoPanelCloseBtn");
        Assert.False(game.infoPanel.gameObject.activeSelf);

        Click("GamePanel", "skillBookBtn");
        Assert.True(game.skillItems[1].activeSelf);
        // Only the unlocked second skill is listed, so the empty tip stays hidden.
        Assert.False(game.skillItems[0].activeSelf || game.emptyTipObj.activeSelf);
        Click("GamePanel", "skillPanelCloseBtn");
        Wait(0.3f);
        Assert.False(game.skillPanel.gameObject.activeSelf);

        Click("GamePanel", "closeBtn");
        Wait(0.5f);
        Assert.True(Shown<MainPanel>());
        Assert.False(Shown<GamePanel>());
        // Leaving with the close button also removes the current enemy.
        Assert.True(Game.enemy == null);
    }

    [Fact]
    public void WinningLevelFourTheFirstTimeAsksForARatingOnce()
    {
        Start(Guided, "CurrentLevelData", 4);
        StartLevel();
        Fight(() => ResultShown);
        // The first win of level 4 opens the rating panel.
        Assert.True(AdManager.Instance.commitPanel.gameObject.activeSelf);
        int diamonds = Data.diamondNum;
        Click("AdManager", "commitBtn");
        Wait(0.5f);
        // Rating pays 50 diamonds and closes the panel.
        Assert.Equal(diamonds + 50, Data.diamondNum);
        Assert.False(AdManager.Instance.commitPanel.gameObject.activeSelf);

        // With IsCommit set, replaying level 4 from level 5 does not ask again.
        Start(Guided, "CurrentLevelData", 5, "IsCommit", 1);
        Click("MainPanel", "lastLevelBtn");
        StartLevel();
        Fight(() => ResultShown);
        Assert.False(AdManager.Instance.commitPanel.gameObject.activeSelf);
    }

    [Fact]
    public void TheTutorialGuidesEachFirstStepAndSavesIt()
    {
        // This test keeps the fresh saves from the constructor, so every guide flag is unset.
        StartLevel();
        GuideManager guide = GuideManager.Instance;
        // The first guide freezes time until the player defends.
        Fight(() => Time.timeScale == 0f);
        Assert.Equal("点击防御", guide.handTxt.text);
        Wait(1f);
        // Time stays frozen even after a second of waiting, and only J releases it.
        Assert.Equal(0f, Time.timeScale);
        Press("J");
        Assert.Equal(1f, Time.timeScale);
        Fight(() => ResultShown);
        // The defence guide is saved once the level ends.
        Assert.Equal(1, PlayerPrefs.GetInt("GuideA"));
        Click("ResultPanel", "closeBtn");
        Wait(0.5f);
        foreach (string step in new[] { "升级属性", "升级血量", "升级攻击力" })
        {
            Wait(0.5f);
            Assert.Equal(step, guide.handTxt.text);
            // The "guide" owner with an empty button name taps whatever the guide currently points
            // at.
            Click("guide", "");
        }
        // Finishing the gym guide saves GuideB and enables the gym button.
        Assert.Equal(1, PlayerPrefs.GetInt("GuideB"));
        Assert.True(Panel<MainPanel>().factoryBtn.interactable);

        // Reaching level 3 starts the draw-and-equip guide, which ends with a drink worn.
        Start("GuideA", 1, "GuideB", 1, "CurrentLevelData", 3);
        foreach (string step in new[] { "抽取装备", "点击抽取", "点击详情", "点击装备" })
        {
            Wait(1.5f);
            Assert.Equal(step, GuideManager.Instance.handTxt.text);
            Click("guide", "");
        }
        Assert.Equal(1, PlayerPrefs.GetInt("GuideC"));
        Assert.NotNull(Hero.equipmentDrink);
        StartLevel();
        var game = Panel<GamePanel>();
        // At the rage guide, the tip is closed, a combo is opened and Space triggers the move, and
        // that saves GuideD.
        Fight(() => game.angerFillPanelObj.activeSelf);
        Click("GamePanel", "angerTipCloseBtn");
        Press("J");
        WaitUntil(() => Hero.isSkill && !Hero.isAttack);
        Press("Space");
        Assert.Equal(1, PlayerPrefs.GetInt("GuideD"));

        Start("GuideA", 1, "GuideB", 1, "GuideC", 1, "GuideD", 1, "CurrentLevelData", 4);
        StartLevel();
        // At level 4 the info guide points at the info book, and closing it saves GuideE.
        Assert.Equal("查看属性", GuideManager.Instance.handTxt2.text);
        Click("guide", "");
        Assert.True(Panel<GamePanel>().infoGuideObj.activeSelf);
        Click("GamePanel", "infoPanelCloseBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("GuideE"));
    }
}
