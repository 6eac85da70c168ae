using DevOperate;

namespace AppControl
{
    /// <summary>The high or low pass of the big equalizer and the FIR panels.</summary>
    public class FirHlpf : Hlpf
    {
    }
}
