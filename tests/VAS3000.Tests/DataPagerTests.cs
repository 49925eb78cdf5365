using System.Collections.Generic;
using DataGridPageControl;
using VAS3000.PagesLevelII;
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

        // The surveillance view steps through its devices: the name shown follows each step.
        [Fact]
        public void SteppingToTheNextDeviceShowsItsName()
        {
            SurveillancePageViewModel vm = new SurveillancePageViewModel();
            List<string> changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            vm.NextSurveillanceItemCommand.Execute(null);
            Assert.Contains("SurveillanceItemName", changed);
            Assert.Equal("SurveillanceItem2", vm.SurveillanceItemName);
        }
    }
}
