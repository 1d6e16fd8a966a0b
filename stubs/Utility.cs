// Stand-in for the general part of the host's Utility library: the DALI dimming curve.
using System;

namespace Utility
{
    /// <summary>
    /// DALI conversions.
    /// </summary>
    public static class Dali
    {
        /// <summary>
        /// Converts an arc power level to a light level in whole percent along the DALI logarithmic
        /// dimming curve: 0 is off, 1 is 0.1 % and 254 is 100 %.
        /// </summary>
        public static int ArcPowerToLightLevel(int arcPower)
        {
            if (arcPower == 0)
            {
                return 0;
            }
            return (int)Math.Round(Math.Pow(10, (arcPower - 1) / (253.0 / 3) - 1));
        }
    }
}
