using System.Collections.Generic;

namespace ElbeRix.Controls.Paging
{
    public class PagingDisplayElementsCalculator
    {
        /// <summary>
        /// To display element allways have to start with first index of points so it cut first points what are not allowed
        /// </summary>
        /// <returns>if no elements in the mslist, Empty list. in normal conditions return the current and the first and the last elements. but if no fisrt elems then cut the first, or no last elems cut the last -></returns>
        public static List<string> CalculateElements(int pageNum, int pageCount)
        {
            pageNum = NormalizePageNum(pageNum, pageCount);

            if (pageCount < 1)
            {
                return new List<string>();
            }

            if (pageCount == 1)
            {
                return new List<string>() { "1" };
            }

            List<string> result = new List<string>() { "1" };

            // Pages 1 and pageCount are added outside this check, so only interior pages 2 to
            // pageCount-1 count. An ellipsis goes in once pageNum is 4 or more, e.g. pageNum 5 of
            // 10 gives "1 ... 4 5 6 ... 10".
            if (IsBeetweenOneAndCount(pageNum - 2, pageCount))
            {
                result.Add("...");
            }

            // Neighbours outside the interior range are skipped, so page 1 of 2 gives just "1",
            // "2".
            for (int i = pageNum - 1; i <= pageNum + 1; i++)
            {
                if (IsBeetweenOneAndCount(i, pageCount))
                {
                    result.Add(string.Format("{0}", i));
                }
            }

            if (IsBeetweenOneAndCount(pageNum + 2, pageCount))
            {
                result.Add("...");
            }

            result.Add(string.Format("{0}", pageCount));

            return result;
        }

        /// <summary>
        /// pagenum will be always inside of interval of pagecount and 1
        /// </summary>
        public static int NormalizePageNum(int pageNum, int pageCount)
        {
            if (pageNum > pageCount)
            {
                pageNum = pageCount;
            }

            // This check runs after the upper clamp, so when pageCount is below 1 the result is
            // still 1.
            if (pageNum < 1)
            {
                pageNum = 1;
            }
            return pageNum;
        }

        ///<returns>if boh true then the actual elems will show with their numbre, if one of them turns to false then show '...' at that end</returns>
        private static bool IsBeetweenOneAndCount(int actual, int count)
        {
            // Both bounds are exclusive so the first and last page are never added twice.
            return actual > 1 && actual < count;
        }
    }
}
