/*
 * Checks the filter curves against fixed decibel values: a peaking band at its centre and far from
 * it, and the high and low passes at their corner, beyond it and in their stop side.
 */
using System;
using AppControl;
using Xunit;

namespace WpfApp.Tests
{
    /// <summary>The filter curves the equalizer graphs and FIR panels draw.</summary>
    public class FilterResponseTests
    {
        /// <summary>
        /// The response at f is complex, and 20·log10 of its magnitude gives decibels, so a
        /// magnitude of 1 reads 0 dB and a magnitude of 2 reads about 6.02 dB.
        /// </summary>
        static double Db(double[] filter, double f)
        {
            return 20 * Math.Log10(FilterResponse.At(filter, f).Magnitude);
        }

        [Fact]
        public void PeakingBandReachesItsGainAtItsCentreAndPassesFlatFarAway()
        {
            double[] peq = FilterResponse.Peaking(1000, 6, 1.4);
            Assert.Equal(6, Db(peq, 1000), 6);
            Assert.Equal(0, Db(peq, 20), 1);
        }

        [Fact]
        public void HighAndLowPassAreThreeDbDownAtTheirCornerAndPassTheOtherSide()
        {
            // -3.01 is 20·log10(1/√2) ≈ -3.0103, checked to two decimals at the corner.
            Assert.Equal(-3.01, Db(FilterResponse.HighLowPass(100, true), 100), 2);
            Assert.Equal(-3.01, Db(FilterResponse.HighLowPass(5000, false), 5000), 2);
            Assert.Equal(0, Db(FilterResponse.HighLowPass(100, true), 10000), 2);
            Assert.Equal(0, Db(FilterResponse.HighLowPass(5000, false), 50), 2);
            // 25 Hz is two octaves below the 100 Hz corner.
            Assert.True(Db(FilterResponse.HighLowPass(100, true), 25) < -20);
        }
    }
}
