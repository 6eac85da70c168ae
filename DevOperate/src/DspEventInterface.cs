using System;

namespace DevOperate
{
    /// <summary>What a device's answers tell the dialogs: DataReceive_LockEvent (the command answered, by its Cmd_Type name; the result) for the lock commands.</summary>
    public class DspEventInterface
    {
        public event Action<string, byte> DataReceive_LockEvent;

        public void OnLockAnswer(string key, byte result)
        {
            DataReceive_LockEvent?.Invoke(key, result);
        }
    }
}
