using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the scene the program builds on fresh saves, and drives it as a player does:
/// typed commands for keys, clicks and waiting. A test fails if the game logged an exception.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly object[] Guided = { "GuideA", 1, "GuideB", 1, "GuideC", 1, "GuideD", 1, "GuideE", 1 };

    protected GameTest() => Start();

    /// <summary>A fresh scene on saves given as key, value pairs.</summary>
    protected static void Start(params object[] saves)
    {
        PlayerPrefs.UseFile(null);
        Save(saves);
        UnityEngine.Random.InitState(7);
        Host.Load();
    }

    protected static void Save(params object[] saves)
    {
        saves = saves.SelectMany(x => x as object[] ?? new[] { x }).ToArray();
        for (int i = 0; i < saves.Length; i += 2)
        {
            string key = (string)saves[i];
            if (saves[i + 1] is int n) PlayerPrefs.SetInt(key, n);
            else if (saves[i + 1] is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)saves[i + 1]);
        }
    }

    /// <summary>"Y-M-D-h-m-s", the form the game saves its dates in.</summary>
    protected static string Stamp(DateTime t) => t.Year + "-" + t.Month + "-" + t.Day + "-" + t.Hour + "-" + t.Minute + "-" + t.Second;

    protected static void Run(string command) => Assert.Equal("", Host.Run(command));
    protected static void Click(string owner, string button) => Run("click " + owner + " " + button);
    protected static void Press(string key) => Run("press " + key);
    protected static void Wait(float seconds) => Host.Wait(seconds);

    protected static GameData Data => GameData.Instance;
    protected static GameController Game => GameController.Instance;
    protected static Player Hero => Game.player;
    protected static T Panel<T>() where T : BasePanel => UIManager.ins.GetPanel<T>();
    protected static bool Shown<T>() where T : BasePanel => UIManager.ins.IsExistPanel<T>();
    protected static bool HeroIdle => Hero.animtor.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle");
    protected static bool ResultShown => Panel<ResultPanel>().childPanel.activeInHierarchy;

    /// <summary>The text of the newest tip on screen.</summary>
    protected static string Tip => Game.uiCanvas.Descendants().Where(t => t.name == "Tip(Clone)").Select(t => t.GetComponentInChildren<Text>().text).LastOrDefault();

    protected static void WaitUntil(Func<bool> done, float seconds = 30f)
    {
        float end = Time.unscaledTime + seconds;
        while (!done())
        {
            Assert.True(Time.unscaledTime < end, "timed out");
            Engine.Step(Host.FrameTime);
        }
    }

    /// <summary>Plays the chosen level from the menu up to the first enemy, ready to attack.</summary>
    protected static void StartLevel()
    {
        Click("MainPanel", "playBtn");
        WaitUntil(() => Shown<GamePanel>() && !GamePanel.isNextRound && HeroIdle);
        Press("J");
        WaitUntil(() => Hero.fightState == FightState.Ready && Hero.isCanAttack);
    }

    /// <summary>
    /// Plays as a careful player until done: attacks while the combo lasts, counters each marked
    /// attack with the button of its colour when counter is set, taps through guides and moves on.
    /// </summary>
    protected static void Fight(Func<bool> done, bool counter = true, float seconds = 300f)
    {
        float end = Time.unscaledTime + seconds;
        while (!done())
        {
            Assert.True(Time.unscaledTime < end, "the fight did not end");
            BaseEnemy enemy = Game.enemy;
            FightState state = Hero.fightState;
            if (Time.timeScale == 0f || (state == FightState.FightEnd && !GamePanel.isNextRound && HeroIdle && !ResultShown))
                Press("J");
            else if ((state == FightState.Ready || state == FightState.Attack) && GamePanel.combTimes > 0 && Hero.isSkill && Hero.isAttackAnim && !Hero.isAttack && Hero.isCanAttack && !Hero.isHurt && Hero.Hp > 0)
                Press("J");
            else if (counter && state == FightState.Defense && enemy != null && enemy.isCanAttacked && HeroIdle && !Hero.isHurt)
                Press(GamePanel.defenseAtkType == 1 ? "J" : "K");
            else
                Engine.Step(Host.FrameTime);
        }
    }

    public void Dispose() => Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("[exception]"));
}

static class TransformExtensions
{
    public static System.Collections.Generic.IEnumerable<Transform> Descendants(this Transform t) =>
        new[] { t }.Concat(t.Cast<Transform>().SelectMany(Descendants));
}
