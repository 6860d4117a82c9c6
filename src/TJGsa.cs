/*
 * Offers one method per analytics call type. Only Event has a convenience overload, which builds a
 * Param holding just the id. Nothing here pairs the Begin and End calls or the level start, finish
 * and fail calls, so matching them is up to the callers.
 */
using VELMENEX.CFG;

/// <summary>
/// Thin layer over VELMENEX.GSA analytics. Each call passes its Param straight through to the
/// matching SDK call.
/// </summary>
public static class TJGsa
{
    /// <summary>
    /// Adds nothing to the SDK Param; it gives callers a type under this wrapper's name.
    /// </summary>
    public class Param : VELMENEX.GSA.Param
    {
    }

    public static void Event(string id)
    {
        Event(new Param { id = id });
    }

    public static void Event(Param param)
    {
        VELMENEX.GSA.Api.Event(param);
    }

    public static void EventBegin(Param param)
    {
        VELMENEX.GSA.Api.EventBegin(param);
    }

    public static void EventEnd(Param param)
    {
        VELMENEX.GSA.Api.EventEnd(param);
    }

    public static void PageBegin(Param param)
    {
        VELMENEX.GSA.Api.PageBegin(param);
    }

    public static void PageEnd(Param param)
    {
        VELMENEX.GSA.Api.PageEnd(param);
    }

    public static void LevelStart(Param param)
    {
        VELMENEX.GSA.Api.LevelStart(param);
    }

    public static void LevelFinish(Param param)
    {
        VELMENEX.GSA.Api.LevelFinish(param);
    }

    public static void LevelFail(Param param)
    {
        VELMENEX.GSA.Api.LevelFail(param);
    }

    public static void Pay(Param param)
    {
        VELMENEX.GSA.Api.Pay(param);
    }

    public static void Buy(Param param)
    {
        VELMENEX.GSA.Api.Buy(param);
    }

    public static void Use(Param param)
    {
        VELMENEX.GSA.Api.Use(param);
    }

    public static void Bonus(Param param)
    {
        VELMENEX.GSA.Api.Bonus(param);
    }
}
