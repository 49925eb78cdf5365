using System;

namespace DataGridPageControl
{
    /// <summary>
    /// Page arithmetic of DataPager (no WPF types, so tests reach it without a window).
    /// </summary>
    public static class PageMath
    {
        // Pages needed for total rows; an empty list still has page 1.
        public static int PageCount(int total, int pageSize)
        {
            return total <= 0 || pageSize <= 0 ? 1 : (total + pageSize - 1) / pageSize;
        }

        // A 1-based page index kept within 1..pageCount.
        public static int ClampIndex(int index, int pageCount)
        {
            return Math.Max(1, Math.Min(index, pageCount));
        }
    }
}
