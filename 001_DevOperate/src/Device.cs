using System;

namespace DevOperate
{
    /// <summary>The device itself: who it is and whether it answers.</summary>
    public class Device
    {
        public Guid guid = Guid.NewGuid();
        public bool OnLine;
        public DevType FactoryType;
    }
}
