using System;

namespace WpfApp.CommonData
{
    /// <summary>Numbers read from what the controls hold: text, a flag, a digit.</summary>
    public static class ValueExtend
    {
        /// <summary>A flag reads 1 or 0, text its whole number.</summary>
        public static int ToInt(this object value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>Read as text, so a digit character gives its digit ('3' gives 3).</summary>
        public static short ToInt16(this object value)
        {
            return Convert.ToInt16(value.ToString());
        }

        public static double ToDouble(this object value)
        {
            return Convert.ToDouble(value);
        }

        public static float ToFloat(this object value)
        {
            return Convert.ToSingle(value);
        }
    }
}
