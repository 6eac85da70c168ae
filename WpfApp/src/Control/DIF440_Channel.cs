namespace WpfApp.Control
{
    /// <summary>One output of the DIF440 output page: a lamp lit while the device reports a signal on it (AUDIO.*.SIGPRES).</summary>
    public class DIF440_Channel : DIF440_Input
    {
    }
}
