/*
 * Sends purchase, query-all and consume requests to the SDK. Purchase may first rewrite the
 * product price from TJCfg.testPrice.
 */
using UnityEngine;

/// <summary>
/// Thin layer over VELMENEX.IAP that logs each call.
/// </summary>
public static class TJIap
{
    public class Param : VELMENEX.IAP.Param
    {
        /// <summary>
        /// Uses the same lazy swap as TJAds.Param: a missing or other-typed callback is replaced
        /// once and then reused.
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
    }

    public static void Purchase(Param param)
    {
        Debug.LogWarning("TJIap.Purchase");
        // Changes the caller's own Param, so the test price stays on it after the call.
        if (TJCfg.testPrice > 0f)
        {
            param.product.price = TJCfg.testPrice;
        }
        VELMENEX.IAP.Api.Purchase(param);
    }

    public static void QueryAll(Param param)
    {
        Debug.LogWarning("TJIap.QueryAll");
        VELMENEX.IAP.Api.QueryAll(param);
    }

    public static void Consume(Param param)
    {
        Debug.LogWarning("TJIap.Consume");
        VELMENEX.IAP.Api.Consume(param);
    }
}
