using DevOperate;

namespace AppControl
{
    /// <summary>A peaking band of the big equalizer and the FIR panels, with its on-screen parts.</summary>
    public class FirPeq : Peq
    {
        public FirPeqC FirPeqC = new FirPeqC();
    }
}
