using UnityEngine;
using VELMENEX.APP;

/// <summary>
/// Thin layer over VELMENEX.APP. It also adds a toast that falls back to the log when not on
/// Android.
/// </summary>
public static class TJApp
{
    public static string channel
    {
        get { return VELMENEX.APP.Api.channel; }
    }

    public static void Quit()
    {
        VELMENEX.APP.Api.Quit();
    }

    /// <summary>
    /// 显示错误信息
    /// </summary>
    /// <param name="msg"></param>
    public static void ShowToast(string msg)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The using block disposes the native class reference after the call.
            using (var plat = new AndroidJavaClass("tj.tools.unity.AppHelper"))
            {
                plat.CallStatic("ShowToast", msg);
            }
        }
        else
        {
            Debug.Log("ShowToast = " + msg);
        }
    }
}
