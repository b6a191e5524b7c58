/*
 * Reports the fixed platform string "android" on every device, and the region from
 * PreciseLocale.GetRegion.
 */
using UnityEngine;

namespace Percent
{
    public class Util
 	{
        internal static string getPlatform()
        {
            return "android";
        }

        internal static string getRegion()
        {
            return PreciseLocale.GetRegion();
        }
    }
}
