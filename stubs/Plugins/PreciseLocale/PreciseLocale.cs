// Stand-in for the PreciseLocale plug-in: the device's region comes from the current culture.
using System;
using System.Globalization;

/// <summary>Device locale queries.</summary>
public static class PreciseLocale
{
    /// <summary>Two-letter region code of the current culture; "US" for the invariant or a neutral culture.</summary>
    public static string GetRegion()
    {
        string name = CultureInfo.CurrentCulture.Name;
        if (name.Length == 0)
        {
            return "US";
        }
        try
        {
            return new RegionInfo(name).TwoLetterISORegionName;
        }
        catch (ArgumentException)
        {
            return "US";
        }
    }
}
