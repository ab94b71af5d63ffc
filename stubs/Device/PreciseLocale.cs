// Stand-in for the device locale plug-in (PreciseLocale): the region comes from the process's current culture.
using System;
using System.Globalization;

public static class PreciseLocale
{
    public static string GetRegion()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            if (!culture.IsNeutralCulture && !string.IsNullOrEmpty(culture.Name))
                return new RegionInfo(culture.Name).TwoLetterISORegionName;
        }
        catch (ArgumentException)
        {
        }
        return string.Empty;
    }
}
