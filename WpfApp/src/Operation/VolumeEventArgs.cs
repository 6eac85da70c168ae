using System;

namespace WpfApp.Operation
{
    /// <summary>A PC sound device's volume changed.</summary>
    public class VolumeEventArgs : EventArgs
    {
    }
}
