using System;
using System.Globalization;

namespace WpfApp
{
    /// <summary>
    /// Conversions of the values views hand over (selected values, texts, device data). In WpfApp, so
    /// that the views (in namespaces below it) find Cast before System.Linq's Cast on a text.
    /// </summary>
    public static class ObjectExtend
    {
        /// <summary>
        /// value as a T, null (nothing selected) as T's default; throws when it is not one (an empty
        /// or non-numeric text as a number, a number out of range).
        /// </summary>
        public static T Cast<T>(this object value)
        {
            if (value == null)
                return default(T);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Whether value converts to a T (see Cast), and the result.</summary>
        public static bool TryConvert<T>(this object value, out T result)
        {
            try
            {
                result = value.Cast<T>();
                return true;
            }
            catch (Exception)
            {
                result = default(T);
                return false;
            }
        }

        /// <summary>The device type of a source (its top byte).</summary>
        public static int GenDevSrc(this int source)
        {
            return source >> 24;
        }

        /// <summary>The device type of a source written as text.</summary>
        public static int GenDevSrc(this string source)
        {
            return source.Cast<int>().GenDevSrc();
        }

        /// <summary>The channel of a source (below its top byte).</summary>
        public static int GenChanSrc(this int source)
        {
            return source & 0xFFFFFF;
        }
    }
}
