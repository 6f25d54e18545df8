/*
 * Pins down two numeric helpers of the proxy. compareDouble counts two numbers as equal when they
 * agree after being cut to a given number of decimals. limitCoordRange clamps a value between two
 * bounds.
 */
using Xunit;

namespace ObleNor.Tests
{
    public class OCCTProxyRulesTests
    {
        private readonly OCCTProxy proxy = new OCCTProxy("Rules", "");

        [Fact]
        public void CompareDoubleTruncatesToThePrecisionInsteadOfRounding()
        {
            // 1.234 and 1.239 both cut to 1.23, whereas rounding would turn 1.239 into 1.24. The
            // numbers -0.5 and 0.5 both cut toward zero to 0.
            Assert.True(proxy.compareDouble(1.234, 1.239, 2));
            Assert.False(proxy.compareDouble(1.239, 1.241, 2));
            Assert.True(proxy.compareDouble(-0.5, 0.5, 0));
        }

        [Fact]
        public void LimitCoordRangeClampsToMaxFirstThenMin()
        {
            // Arguments run max, min, then value, so 12 is above 10 and becomes 10, and -3 is
            // below 0 and becomes 0.
            Assert.Equal(10, proxy.limitCoordRange(10, 0, 12));
            Assert.Equal(0, proxy.limitCoordRange(10, 0, -3));
            Assert.Equal(4, proxy.limitCoordRange(10, 0, 4));
            // With min above max, a value above max still gets max.
            Assert.Equal(5, proxy.limitCoordRange(5, 8, 6));
        }
    }
}
