/*
 * Exposes remote-config state: the sync and ad-shield flags from the SDK, a local table of module
 * switches, and a typed view of onlineParam, a JSON list of key/value entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class TJCfg
{
    public enum ModuleType
    {
        hutui, wugan, lockscreen, gdt, yixin, taokouling
    }

    public static string onlineParam;

    /// <summary>
    /// 远控配置是否可用
    /// </summary>
    public static bool config
    {
        get { return VELMENEX.CFG.Api.synced; }
    }

    /// <summary>
    /// 广告开关
    /// </summary>
    public static bool adOpen
    {
        get { return !VELMENEX.CFG.Api.shield; }
    }

    /// <summary>
    /// 模块开关在这里
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool GetModuleState(ModuleType type)
    {
        return GetModuleState(type.ToString());
    }

    public static bool GetModuleState(string type)
    {
        // Unknown modules count as on. Only the exact string "off" disables one, so "OFF" leaves
        // it on.
        return !moduleStates.ContainsKey(type) || moduleStates[type] != "off";
    }

    public static void SetModuleState(string type, string state)
    {
        moduleStates[type] = state;
    }

    /// <summary>
    /// When above zero, TJIap.Purchase writes it into the product price.
    /// </summary>
    public static float testPrice = 0f;
    private static Dictionary<string, string> moduleStates = new Dictionary<string, string>();

    /// <summary>
    /// Flattens entries such as [{"key":"a","value":1}] into {"a":1}, then deserializes that into
    /// T; a repeated key keeps its last value. An empty string or a parse failure, which is logged,
    /// yields new T().
    /// </summary>
    public static T GetOnlineParam<T>() where T : new()
    {
        if (!string.IsNullOrEmpty(onlineParam))
        {
            try
            {
                Dictionary<object, object> dic = new Dictionary<object, object>();
                foreach (IDictionary entry in JsonConvert.DeserializeObject<IList<IDictionary>>(onlineParam))
                {
                    dic[entry["key"]] = entry["value"];
                }
                return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(dic));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        return new T();
    }

    public static void WaitForData(Action action)
    {
        VELMENEX.CFG.Api.WaitSync(action);
    }
}
