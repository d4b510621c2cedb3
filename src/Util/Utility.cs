using System.Collections.Generic;
using System.Linq;

namespace WPFLauncher.Util
{
    public static class Utility
    {
        /// <summary>
        /// The pairs as key:value, separated by commas; values are written by their ToString.
        /// </summary>
        public static string DictToStr<TKey, TValue>(Dictionary<TKey, TValue> dict)
        {
            return string.Join(",", dict.Select(pair => pair.Key + ":" + pair.Value));
        }
    }
}
