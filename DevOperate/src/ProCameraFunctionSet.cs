using System;
using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>The camera functions a device reported: one Param a function (Index: the function, Value: its value).</summary>
    public class ProCameraFunctionSet : List<Param>
    {
        /// <summary>Every function that matches.</summary>
        public new List<Param> Find(Predicate<Param> match)
        {
            return FindAll(match);
        }

        /// <summary>Takes the functions of a CmdCameraFunction or CmdCameraRead answer (function, value) in place of those it has.</summary>
        public void Keep(byte[] data)
        {
            lock (this)
                for (int pos = 0; pos + 5 <= data.Length; pos += 5)
                {
                    RemoveAll(p => p.Index == data[pos]);
                    Add(new Param(((DataSpecialFunctionCamera)data[pos]).ToString(), BitConverter.ToUInt32(data, pos + 1)) { Index = data[pos] });
                }
        }
    }
}
