namespace AppControl
{
    /// <summary>The engine of WpfApp.Control.MyBigEqualizer: FirPeq bands and FirHlpf filters.</summary>
    public class MyBigEqualizer : EqualizerGraph<FirPeq, FirHlpf>
    {
    }
}
