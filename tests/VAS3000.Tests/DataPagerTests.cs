using DataGridPageControl;
using Xunit;

namespace VAS3000.Tests
{
    public class DataPagerTests
    {
        // The pages ask for (index - 1) * size: the pager must count a short last page and
        // never hand out a page past the end or before page 1.
        [Fact]
        public void PagesCoverEveryRowAndIndexStaysInRange()
        {
            Assert.Equal(3, PageMath.PageCount(17, 8));
            Assert.Equal(2, PageMath.PageCount(16, 8));
            Assert.Equal(1, PageMath.PageCount(0, 8));
            Assert.Equal(2, PageMath.ClampIndex(3, 2));
            Assert.Equal(1, PageMath.ClampIndex(0, 2));
        }
    }
}
