// Stand-in for the iOSRankingUtility Game Center plugin (sign-in stand-in: never signed in).
using System;

public static class iOSRankingUtility
{
    /// <summary>Stand-in only: how many sign-ins were asked for since the world was reset.</summary>
    public static int StandInAuthCount;

    static iOSRankingUtility()
    {
        UnityEngine.Engine.Resetting += () => StandInAuthCount = 0;
    }

    /// <summary>Asks Game Center to sign in: the answer is always "not signed in" (false).</summary>
    public static void Auth(Action<bool> callback)
    {
        StandInAuthCount++;
        if (callback != null)
            callback(false);
    }
}
