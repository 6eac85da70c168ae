using System;
using System.Numerics;

namespace AppControl
{
    /// <summary>
    /// Biquad coefficients after the RBJ audio EQ cookbook, as { b0, b1, b2, a0, a1, a2 }, and the
    /// response of such a filter at a frequency, at the device's sample rate.
    /// </summary>
    public static class FilterResponse
    {
        public const double SampleRate = 48000;

        /// <summary>A peaking band: gainDb at f0, 0 dB far from it.</summary>
        public static double[] Peaking(double f0, double gainDb, double q)
        {
            double a = Math.Pow(10, gainDb / 40), w0 = 2 * Math.PI * f0 / SampleRate;
            double alpha = Math.Sin(w0) / (2 * q), cos = Math.Cos(w0);
            return new[] { 1 + alpha * a, -2 * cos, 1 - alpha * a, 1 + alpha / a, -2 * cos, 1 - alpha / a };
        }

        /// <summary>A 2nd-order Butterworth high pass (high) or low pass: -3 dB at fc.</summary>
        public static double[] HighLowPass(double fc, bool high)
        {
            double w0 = 2 * Math.PI * fc / SampleRate, cos = Math.Cos(w0);
            double alpha = Math.Sin(w0) / Math.Sqrt(2), b1 = high ? -(1 + cos) : 1 - cos;
            return new[] { Math.Abs(b1) / 2, b1, Math.Abs(b1) / 2, 1 + alpha, -2 * cos, 1 - alpha };
        }

        /// <summary>H(e^jw) of the filter c at f (Hz): its Magnitude and Phase.</summary>
        public static Complex At(double[] c, double f)
        {
            Complex z1 = Complex.FromPolarCoordinates(1, -2 * Math.PI * f / SampleRate), z2 = z1 * z1;
            return (c[0] + c[1] * z1 + c[2] * z2) / (c[3] + c[4] * z1 + c[5] * z2);
        }
    }
}
