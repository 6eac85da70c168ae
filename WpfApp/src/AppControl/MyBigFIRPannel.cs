namespace AppControl
{
    /// <summary>The engine of WpfApp.Control.MyBigFIRPannel, the full-width FIR panel.</summary>
    public class MyBigFIRPannel : MyFIRPannel
    {
    }
}
