/*
 * Provides a pager control and the event data it sends when the shown page must change. PageSize
 * and TotalCount share a callback that recomputes PageCount through PageMath and pulls PageIndex
 * back when it lies beyond the last page. Navigation buttons found in the template move PageIndex
 * and raise PageChanged. The owner loads rows in its PageChanged handler and sets TotalCount from
 * the result, which may move the page again. PageIndex and PageCount have private setters, so only
 * this control changes them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DataGridPageControl
{
    public delegate void PageChangedEventHandler(object sender, PageChangedEventArgs args);

    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(int pageSize, int pageIndex)
        {
            PageSize = pageSize;
            PageIndex = pageIndex;
        }

        public int PageSize { get; private set; }
        // 1-based.
        public int PageIndex { get; private set; }
    }

    /// <summary>
    /// Pager under a data grid: first/previous/next/last buttons and "page / pages". The page
    /// asks for its rows in PageChanged; TotalCount (the rows of the whole list) sets the pages.
    /// </summary>
    public class DataPager : Control
    {
        /// <summary>
        /// Size and total share onCountChanged, so changing either one recomputes PageCount.
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(DataPager), new PropertyMetadata(10, onCountChanged));
        public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register("TotalCount", typeof(int), typeof(DataPager), new PropertyMetadata(0, onCountChanged));
        /// <summary>
        /// Starts at page 1 with one page, so the pager shows 1 / 1 before any total arrives.
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register("PageIndex", typeof(int), typeof(DataPager), new PropertyMetadata(1));
        public static readonly DependencyProperty PageCountProperty = DependencyProperty.Register("PageCount", typeof(int), typeof(DataPager), new PropertyMetadata(1));

        public event PageChangedEventHandler PageChanged;

        static DataPager()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataPager), new FrameworkPropertyMetadata(typeof(DataPager)));
        }

        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            private set { SetValue(PageIndexProperty, value); }
        }

        public int PageCount
        {
            get { return (int)GetValue(PageCountProperty); }
            private set { SetValue(PageCountProperty, value); }
        }

        public void RaisePageChanged()
        {
            // Public, so the owner can raise it to reload the current page; PageSize and PageIndex
            // are read at call time.
            PageChanged?.Invoke(this, new PageChangedEventArgs(PageSize, PageIndex));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            hookButton("PART_First", () => 1);
            // Each lambda runs at click time against the current PageIndex; on page 1, Prev yields
            // 0, which goPage passes through PageMath.ClampIndex before use.
            hookButton("PART_Prev", () => PageIndex - 1);
            hookButton("PART_Next", () => PageIndex + 1);
            hookButton("PART_Last", () => PageCount);
        }

        private void hookButton(string part, Func<int> page)
        {
            ButtonBase btn = GetTemplateChild(part) as ButtonBase;
            // Missing parts are skipped, so a template may leave out any of the four buttons.
            if (btn != null)
                btn.Click += (s, e) => goPage(page());
        }

        private void goPage(int index)
        {
            index = PageMath.ClampIndex(index, PageCount);
            // An index equal to the current page raises nothing.
            if (index == PageIndex)
                return;
            PageIndex = index;
            RaisePageChanged();
        }

        // When the list shrinks below the current page, the last page is asked for, after the
        // query that set the total has finished.
        private static void onCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataPager pager = (DataPager)d;
            // Example: if PageMath.PageCount yields 3 while PageIndex is 5, PageIndex becomes 3
            // and a reload of page 3 is queued; if PageIndex is still within range, no event is
            // raised.
            pager.PageCount = PageMath.PageCount(pager.TotalCount, pager.PageSize);
            if (pager.PageIndex > pager.PageCount)
            {
                // Set before the event is queued, so the handler already sees the corrected
                // PageIndex when it runs.
                pager.PageIndex = pager.PageCount;
                pager.Dispatcher.BeginInvoke(new Action(pager.RaisePageChanged));
            }
        }
    }
}
