using System;

namespace WpfApp.Operation
{
    /// <summary>A PC sound device's mute changed.</summary>
    public class MuteEventArgs : EventArgs
    {
    }
}
