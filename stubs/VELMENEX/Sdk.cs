// Stand-in for the publisher's SDK (VELMENEX app, config, analytics, purchases and ads; TJ.DevKit;
// TJ.MSGSDK), written from the game's callers. No server is reached: config is synced at once,
// analytics calls are recorded and printed, purchases always answer unpaid, and a rewarded ad plays at once
// unless the setting VELMENEX_ADS=none says none is loaded. VELMENEX_SHIELD=1 shields the ads.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Callbacks of one SDK request, by the event that runs them.</summary>
public class CallbackInfo
{
    readonly Dictionary<EventType, Action> actions = new Dictionary<EventType, Action>();
    public void Add(EventType type, Action action) => actions[type] = action;
    internal void Run(EventType type) { if (actions.TryGetValue(type, out Action a)) a?.Invoke(); }
}

public enum EventType { 发放奖励, 没有广告, 关闭 }

namespace VELMENEX.APP
{
    public static class Api
    {
        public static string channel => "default";
        public static void Quit() => Application.Quit();
    }
}

namespace VELMENEX.CFG
{
    public static class Api
    {
        public static bool synced => true;
        public static bool shield => Environment.GetEnvironmentVariable("VELMENEX_SHIELD") == "1";
        public static void WaitSync(Action action) => action();
    }
}

namespace VELMENEX.GSA
{
    public class Param
    {
        public string id;
        public Dictionary<string, string> dic = new Dictionary<string, string>();
    }

    /// <summary>Records each analytics call as "Kind id" plus its dictionary, and prints it.</summary>
    public static class Api
    {
        public static readonly List<(string call, Dictionary<string, string> dic)> Recorded = new List<(string, Dictionary<string, string>)>();

        static void Record(string kind, Param p)
        {
            Recorded.Add((kind + " " + p.id, new Dictionary<string, string>(p.dic)));
            Debug.Log("[gsa] " + kind + " " + p.id);
        }
        public static void Event(Param p) => Record("Event", p);
        public static void EventBegin(Param p) => Record("EventBegin", p);
        public static void EventEnd(Param p) => Record("EventEnd", p);
        public static void PageBegin(Param p) => Record("PageBegin", p);
        public static void PageEnd(Param p) => Record("PageEnd", p);
        public static void LevelStart(Param p) => Record("LevelStart", p);
        public static void LevelFinish(Param p) => Record("LevelFinish", p);
        public static void LevelFail(Param p) => Record("LevelFail", p);
        public static void Pay(Param p) => Record("Pay", p);
        public static void Buy(Param p) => Record("Buy", p);
        public static void Use(Param p) => Record("Use", p);
        public static void Bonus(Param p) => Record("Bonus", p);
    }
}

namespace VELMENEX.IAP
{
    public class Product
    {
        public float price;
    }

    public class Param
    {
        public object cbi;
        public Product product = new Product();
    }

    /// <summary>The store never takes payment here: every purchase stays unpaid and nothing is owned.</summary>
    public static class Api
    {
        public static void Purchase(Param p) => Debug.Log("[iap] purchase of " + p.product.price + ": unpaid");
        public static void QueryAll(Param p) => Debug.Log("[iap] query: nothing owned");
        public static void Consume(Param p) => Debug.Log("[iap] consume: nothing owned");
    }
}

namespace VELMENEX.ADS
{
    [Flags]
    public enum Place { }

    public class Param
    {
        public object cbi;
        public Place place;
        public bool extraAd;
    }

    public static class Api
    {
        static bool Loaded => Environment.GetEnvironmentVariable("VELMENEX_ADS") != "none";
        static void Run(Param p, EventType type) => (p.cbi as CallbackInfo)?.Run(type);

        public static void ShowBanner(Param p) => Debug.Log("[ads] banner shown at " + (int)p.place);
        public static void RemoveBanner(Param p) => Debug.Log("[ads] banner removed");
        public static bool NormalReady(Param p) => Loaded;
        public static void ShowNormal(Param p) => Debug.Log(Loaded ? "[ads] interstitial shown" : "[ads] no interstitial loaded");
        public static bool RewardReady(Param p) => Loaded;

        /// <summary>Plays the reward ad at once: the reward, then the close; or "no ad" when none is loaded.</summary>
        public static void ShowReward(Param p)
        {
            if (!Loaded)
            {
                Run(p, EventType.没有广告);
                return;
            }
            Debug.Log("[ads] reward ad watched");
            Run(p, EventType.发放奖励);
            Run(p, EventType.关闭);
        }
    }
}

namespace TJ.DevKit
{
    public enum PackageType { 正常包, 审核包 }

    /// <summary>The device's vibration motor: each vibration is recorded and printed.</summary>
    public class Vibrator
    {
        public static readonly List<long> Vibrations = new List<long>();

        public void Vibrate(long milliseconds)
        {
            Vibrations.Add(milliseconds);
            Debug.Log("[vibrate] " + milliseconds + " ms");
        }
    }
}

namespace TJ.MSGSDK
{
    /// <summary>Opens the store's rating page: logged.</summary>
    public static class RateApp
    {
        public static void RateGame() => Debug.Log("[store] rating page opened");
    }
}
