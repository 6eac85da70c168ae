using System;

namespace DevOperate
{
    /// <summary>What a device channel is controlled for (flags of its ControlMode).</summary>
    [Flags]
    public enum CtrlMode : byte
    {
        Test = 1,
        Dante = 2
    }
}
