using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// One parameter of a device: its address (Key, a path such as "a10095" written with hex digits,
    /// compared without case) and its 32-bit value. A parameter may have sub-values, the parameters
    /// whose keys add one more hex digit (key + "0" ... key + "f"); they are listed in Vals.
    /// </summary>
    public class Param
    {
        public string Key;
        public string Name;
        /// <summary>The control that writes this parameter, for those a page finds by control name.</summary>
        public string CtrlName;
        public uint Value;
        /// <summary>The value the device starts with (for the definitions in DevMess.Pdlst).</summary>
        public uint DefaVal;
        public List<Param> Vals = new List<Param>();
        private bool valid;

        public Param()
        {
        }

        public Param(string key, uint value)
        {
            Key = key;
            Value = value;
            valid = true;
        }

        /// <summary>The value as a whole number (an on/off switch reads 0 or 1).</summary>
        public int Level
        {
            get { return (int)Value; }
        }

        /// <summary>The low 16 bits of the value.</summary>
        public int A0
        {
            get { return (int)(Value & 0xFFFF); }
        }

        /// <summary>Whether the value was set or read, rather than made up for a missing key.</summary>
        public bool IsValid()
        {
            return valid;
        }
    }
}
