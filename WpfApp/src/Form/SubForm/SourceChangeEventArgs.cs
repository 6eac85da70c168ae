using System;

namespace WpfApp.Form.SubForm
{
    /// <summary>A routing change of a device: its guid and the routing text.</summary>
    public class SourceChangeEventArgs : EventArgs
    {
        public readonly string Guid;
        public readonly string Source;

        public SourceChangeEventArgs(string guid, string source)
        {
            Guid = guid;
            Source = source;
        }
    }
}
