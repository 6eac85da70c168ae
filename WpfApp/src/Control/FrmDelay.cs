using WpfApp.Operation;

namespace WpfApp.Control
{
    /// <summary>
    /// The delay unit the delay pages share, and the conversions between milliseconds and the
    /// distances (metres, feet) sound travels in them.
    /// </summary>
    public static class FrmDelay
    {
        public static DelayUnit DelayUnit { get; set; }

        public static double MsToCm(double val)
        {
            // Milliseconds to centimetres: multiply by MS_TO_METRE and then Sound_Mesure. CmToMs
            // divides by the same two constants, so CmToMs(MsToCm(v)) returns v up to rounding.
            return val * Consts.MS_TO_METRE * Consts.Sound_Mesure;
        }
        public static double MsToFt(double val)
        {
            // Equals MsToCm(val) / FT_TO_METRE, so FtToMs, which multiplies by FT_TO_METRE, undoes
            // it.
            return val * Consts.MS_TO_METRE * Consts.Sound_Mesure / Consts.FT_TO_METRE;
        }

        public static double CmToMs(double val)
        {
            return val * 1.0000f / Consts.MS_TO_METRE / Consts.Sound_Mesure;
        }
        public static double FtToMs(double val)
        {
            // FtToMs(x) gives the same result as CmToMs(x * FT_TO_METRE), since both divide by
            // Sound_Mesure and MS_TO_METRE.
            return val * Consts.FT_TO_METRE / Consts.Sound_Mesure / Consts.MS_TO_METRE;
        }

        //将单位为cm-->ms;ft-->ms
        public static double OtherToMs(double currentV, DelayUnit unit)
        {
            // Converts a value in the given unit to milliseconds. MS returns the value unchanged,
            // and a unit outside the three yields 0 instead of throwing.
            switch (unit)
            {
                case DelayUnit.MS:
                    return currentV;
                case DelayUnit.CM:
                    return CmToMs(currentV);
                case DelayUnit.FT:
                    return FtToMs(currentV);
                default:
                    return 0;
            }
        }
        //将单位为ms-->others
        public static double MsToOther(double currentV, DelayUnit unit)
        {
            // Inverse of OtherToMs: for each of the three units MsToOther(OtherToMs(v, u), u)
            // returns v up to rounding, and an unknown unit again yields 0.
            switch (unit)
            {
                case DelayUnit.MS:
                    return currentV;
                case DelayUnit.CM:
                    return MsToCm(currentV);
                case DelayUnit.FT:
                    return MsToFt(currentV);
                default:
                    return 0;
            }
        }
    }
}
