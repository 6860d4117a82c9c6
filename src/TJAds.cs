/*
 * Forwards banner, normal and rewarded ad calls to the SDK. It also adds an Android-only tag query
 * and a persisted free-ad flag. The Param subclass narrows cbi to CallbackInfo and lets place take
 * this file's Place values; the ready checks pass through without logging.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Thin layer over VELMENEX.ADS that logs each show or remove call. Overloads with no arguments
/// pass a new Param.
/// </summary>
public static class TJAds
{
    public class Param : VELMENEX.ADS.Param
    {
        /// <summary>
        /// Replaces a missing or differently typed base callback with a new CallbackInfo, so reads
        /// never return null and later reads share one object.
        /// </summary>
        new public CallbackInfo cbi
        {
            get
            {
                if (!(base.cbi is CallbackInfo))
                {
                    base.cbi = new CallbackInfo();
                }
                return base.cbi as CallbackInfo;
            }
        }

        new public Place place
        {
            // Write-only; the cast keeps the numeric value, so flags combined with | pass through
            // unchanged.
            set { base.place = (VELMENEX.ADS.Place)value; }
        }
    }

    public enum Place
    {
        /// <summary>
        /// Combined bitwise by callers: BOTTOM | CENTER is 80 | 17, which is 81.
        /// </summary>
        LEFT = 3,
        RIGHT = 5,
        CENTER = 17,
        TOP = 48,
        BOTTOM = 80
    }

    public enum Tag
    {
        none,
        channel,
        gdt,
        ttad
    }

    public static void ShowBanner()
    {
        ShowBanner(new Param { place = Place.BOTTOM | Place.CENTER });
    }

    public static void ShowBanner(Param param)
    {
        Debug.LogWarning("TJAds.ShowBanner");
        VELMENEX.ADS.Api.ShowBanner(param);
    }

    public static void RemoveBanner()
    {
        RemoveBanner(new Param());
    }

    public static void RemoveBanner(Param param)
    {
        Debug.LogWarning("TJAds.RemoveBanner");
        VELMENEX.ADS.Api.RemoveBanner(param);
    }

    public static bool NormalReady()
    {
        return NormalReady(new Param());
    }

    public static bool NormalReady(Param param)
    {
        return VELMENEX.ADS.Api.NormalReady(param);
    }

        public static void ShowNormal()
        {
            ShowNormal(new Param());
        }

        public static void ShowNormal(Param param)
        {
            Debug.LogWarning("TJAds.ShowNormal");
            VELMENEX.ADS.Api.ShowNormal(param);
        }

    public static bool RewardReady()
    {
        return RewardReady(new Param());
    }

    public static bool RewardReady(Param param)
    {
        return VELMENEX.ADS.Api.RewardReady(param);
    }

    public static void ShowReward()
    {
        ShowReward(new Param());
    }

    public static void ShowReward(Param param)
    {
        Debug.LogWarning("TJAds.ShowReward");
        VELMENEX.ADS.Api.ShowReward(param);
    }

    public static List<Tag> tags
    {
        get
        {
            // Each read calls into Java and parses again, with no caching. The JSON must be a list
            // of Tag values; off Android the list is empty.
            if (Application.platform == RuntimePlatform.Android)
            {
                using AndroidJavaClass exApi = new AndroidJavaClass("tj.ADS.ExApi");
                String ADTags = exApi.CallStatic<String>("ADTags");
                Debug.Log("ADTags = " + ADTags);
                return JsonConvert.DeserializeObject<List<Tag>>(ADTags);
            }
            return new List<Tag>();
        }
    }

    public static bool freeAd
    {
        // Stored as a bool string; with no saved value it reads True.
        get { return bool.Parse(PlayerPrefs.GetString("TJAds.freeAd", bool.TrueString)); }
        set { PlayerPrefs.SetString("TJAds.freeAd", value.ToString()); }
    }
}
