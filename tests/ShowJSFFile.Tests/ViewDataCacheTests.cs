/*
 * Tests ViewDataCache: the value range and the earliest and latest items, the x/y range of nav
 * items, and the validity checks that fail once time stops increasing or ping numbers break their
 * step per channel.
 */
using ViewerCache;
using Xunit;

namespace ShowJSFFile.Tests
{
    public class ViewDataCacheTests
    {
        [Fact]
        public void KeepsMinMaxAndStartEndItemsOutOfOrder()
        {
            ViewDataCache cache = new ViewDataCache();
            cache.addItem(100, 500, 7);
            // An earlier time added in the middle still becomes the start item. The end item is
            // (100, 600), the latest of the three times, not the last one added.
            cache.addItem(99, 900, -3);
            cache.addItem(100, 600, 12);

            Assert.Equal(-3, cache.getMinValue());
            Assert.Equal(12, cache.getMaxValue());
            Assert.Equal(99u, cache.getStartItem().time);
            Assert.Equal(600u, cache.getEndItem().milliseconds);
            Assert.False(cache.isNavCache());
        }

        [Fact]
        public void NavRangeIsWidenedWhenAllXOrAllYAreEqual()
        {
            ViewDataCache cache = new ViewDataCache();
            // Both calls pass 50 as the third argument. The expected x range 49..51 is that value
            // widened by one on each side, while y spans 10..30 and is left as it is.
            cache.addNavItem(1, 0, 50, 10, 0, 20);
            cache.addNavItem(2, 0, 50, 30, 0, 20);

            Assert.True(cache.isNavCache());
            Assert.Equal(49, cache.getXMin());
            Assert.Equal(51, cache.getXMax());
            Assert.Equal(10, cache.getYMin());
            Assert.Equal(30, cache.getYMax());
        }

        [Fact]
        public void TimeThatDoesNotIncreaseMakesTheCacheInvalid()
        {
            ViewDataCache cache = new ViewDataCache();
            cache.addItem(10, 0, 1);
            cache.addItem(10, 1, 1);
            Assert.True(cache.isTimeIncrese());
            Assert.True(cache.isValidate());

            // A time equal to the previous one (10 s, 1 ms) counts as not increasing.
            cache.addItem(10, 1, 1);
            Assert.False(cache.isTimeIncrese());
            Assert.False(cache.isValidate());

            ViewDataCache back = new ViewDataCache();
            back.addItem(10, 0, 1);
            // 9.999 s after 10.000 s goes backwards, which also fails.
            back.addItem(9, 999, 1);
            Assert.False(back.isTimeIncrese());
        }

        [Fact]
        public void PingNumbersMustKeepTheirFirstIntervalOnEveryChannel()
        {
            ViewDataCache cache = new ViewDataCache();
            // Each ping number goes on channel 0 and then channel 1, so each channel steps by one.
            foreach (uint ping in new uint[] { 1, 2, 3 })
            {
                cache.addItemWithChannel(ping, 5, 0, 20);
                Assert.True(cache.isKeyIncreaseWithInterval());
                cache.addItemWithChannel(ping, 6, 1, 20);
                Assert.True(cache.isKeyIncreaseWithInterval());
            }
            Assert.True(cache.isValidate());

            // Channel 0 jumps from 3 to 5, a step of two, which breaks its first interval of one.
            cache.addItemWithChannel(5, 5, 0, 20);
            Assert.False(cache.isKeyIncreaseWithInterval());
            Assert.False(cache.isValidate());
        }

        [Fact]
        public void RepeatedPingNumberMakesTheCacheInvalid()
        {
            ViewDataCache cache = new ViewDataCache();
            cache.addItemWithChannel(4, 5, 0, 20);
            // The same ping number twice on one channel is a step of zero.
            cache.addItemWithChannel(4, 5, 0, 20);
            Assert.False(cache.isKeyIncreaseWithInterval());
            Assert.False(cache.isValidate());
        }
    }
}
