using System;
using System.Collections.Generic;

namespace WpfApp.Form
{
    /// <summary>Reads device data that may not be there yet.</summary>
    public class DataGuard
    {
        /// <summary>What read finds, or none when it finds no such channel or entry.</summary>
        public T CmpNone<T>(Func<T> read, T none)
        {
            try
            {
                return read();
            }
            catch (KeyNotFoundException)
            {
                return none;
            }
            catch (ArgumentOutOfRangeException)
            {
                return none;
            }
        }
    }
}
