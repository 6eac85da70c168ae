namespace WpfApp.Form.SubForm
{
    /// <summary>
    /// A test-signal dialog changed a device's source routing. source is what made the change: the
    /// dialog, which then gives e, or the function whose reply changed it (FrmTestSignal_16 raises it
    /// with FuncModel.TestSignal alone, e then being null).
    /// </summary>
    public delegate void SourceChangeEvents(object source, SourceChangeEventArgs e = null);
}
