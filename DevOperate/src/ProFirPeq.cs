namespace DevOperate
{
    /// <summary>A peaking band of a channel's filter set, as the device keeps it.</summary>
    public class ProFirPeq : Peq
    {
    }
}
