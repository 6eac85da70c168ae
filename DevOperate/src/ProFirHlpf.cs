namespace DevOperate
{
    /// <summary>The high or low pass of a channel's filter set, as the device keeps it.</summary>
    public class ProFirHlpf : Hlpf
    {
    }
}
