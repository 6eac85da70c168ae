using DevOperate;

namespace AppControl
{
    /// <summary>The engine of WpfApp.Control.MyEqualizer: Peq bands and Hlpf filters.</summary>
    public class MyEqualizer : EqualizerGraph<Peq, Hlpf>
    {
    }
}
