// Stand-in for Ultimate Mobile's UM_AdManager: no ad network; banners and interstitials are kept as state and printed.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Banner sizes of the ad network.</summary>
public enum GADBannerSize
{
    SMART_BANNER
}

/// <summary>Ads: banners get ids from 1, are loaded at once and start hidden; interstitials are counted.</summary>
public static class UM_AdManager
{
    static readonly Dictionary<int, bool> bannersOnScreen = new Dictionary<int, bool>();
    static int lastBannerId;

    /// <summary>True after Init.</summary>
    public static bool IsInited { get; private set; }

    /// <summary>How many interstitials were shown (not Ultimate Mobile's API: for the tests).</summary>
    public static int InterstitialsShown { get; private set; }

    public static void Init() => IsInited = true;

    /// <summary>Creates a loaded, hidden banner and returns its id.</summary>
    public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        lastBannerId++;
        bannersOnScreen[lastBannerId] = false;
        return lastBannerId;
    }

    public static bool IsBannerLoaded(int id) => bannersOnScreen.ContainsKey(id);

    public static bool IsBannerOnScreen(int id) => bannersOnScreen.TryGetValue(id, out bool shown) && shown;

    public static void ShowBanner(int id)
    {
        if (bannersOnScreen.ContainsKey(id))
        {
            bannersOnScreen[id] = true;
            Debug.Log("Banner " + id + " shown");
        }
    }

    public static void HideBanner(int id)
    {
        if (bannersOnScreen.ContainsKey(id))
        {
            bannersOnScreen[id] = false;
            Debug.Log("Banner " + id + " hidden");
        }
    }

    public static void LoadInterstitialAd() => Debug.Log("Interstitial loaded");

    public static void StartInterstitialAd()
    {
        InterstitialsShown++;
        Debug.Log("Interstitial shown");
    }

    /// <summary>Forgets all state (not Ultimate Mobile's API: the host calls it at launch).</summary>
    public static void Reset()
    {
        bannersOnScreen.Clear();
        lastBannerId = 0;
        IsInited = false;
        InterstitialsShown = 0;
    }
}
