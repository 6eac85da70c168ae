using System;

namespace DevOperate
{
    /// <summary>A parameter of a device's data (its key in a DevMess) read and written as a T (a switch as bool).</summary>
    public class Parameter<T>
    {
        private readonly DevMess mess;
        public readonly string Key;

        public Parameter(DevMess mess, string key)
        {
            this.mess = mess;
            Key = key;
        }

        /// <summary>The value the device's data keeps.</summary>
        public T Value
        {
            get { return (T)Convert.ChangeType(mess.GetParam(Key).Value, typeof(T)); }
        }

        /// <summary>Keeps value and writes it to the device.</summary>
        public void ExtendSet(T value)
        {
            mess.SetParam(new Param(Key, Convert.ToUInt32(value)), true);
        }
    }
}
