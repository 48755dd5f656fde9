/*
 * Feeds channel 0 with its 30 Hz low-pass filter on a signal that swings 500 either side of 1000,
 * and expects the swing removed.
 */
using Filter;
using Xunit;

namespace ECG.Tests
{
    public class FilterTests
    {
        [Fact]
        public void LowPassFilterRemovesAlternatingComponent()
        {
            Filterd filtr = new Filterd();
            filtr.SetFilterOnOff(0, constfilter.FILTER_LOW_FREQ_30Hz, true);
            double last = 0;
            for (int i = 0; i < 4000; i++)
            {
                // Even samples are 1500 and odd ones 500, an alternation at half the sample rate
                // whose mean is 1000.
                double v = 1000 + (i % 2 == 0 ? 500 : -500);
                // v is passed by ref, and its value is kept as the latest output only when the
                // call returns 1.
                if (filtr.PushToConteinerFilters(0, ref v) == 1)
                    last = v;
            }
            Assert.InRange(last, 990, 1010);
        }
    }
}
