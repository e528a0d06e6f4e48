using System.Collections.Generic;

namespace ElbeRix.Framework.Util
{
    public static class HashHelper
    {
        /// <summary>
        /// The codes are combined in order, so the same codes in another order give another
        /// result. The result is the same in every process.
        /// </summary>
        public static int CombineHashCodes(IEnumerable<int> hashCodes)
        {
            unchecked
            {
                int hash = 17;
                foreach (var hashCode in hashCodes)
                    hash = hash * 31 + hashCode;
                return hash;
            }
        }

        public static int CombineHashCodes(params int[] hashCodes)
        {
            return CombineHashCodes((IEnumerable<int>)hashCodes);
        }
    }
}
