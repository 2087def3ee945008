/*
 * Adds a weighted true/false draw to Random.
 */
using System;

namespace SeldaLor.Utilities
{
    /// <summary>
    /// 随机数帮助器
    /// </summary>
    internal static class RandomHelper
    {
        /// <summary>
        /// 获得布尔值
        /// </summary>
        /// <param name="r"></param>
        /// <param name="truePercentage"></param>
        /// <returns></returns>
        public static bool NextBool(this Random r, int truePercentage = 50)
        {
            // NextDouble lies in [0,1), so 30 gives true about 30% of the time, 0 or less never
            // gives true, and 100 or more always does.
            return r.NextDouble() < truePercentage / 100.0;
        }
    }
}
