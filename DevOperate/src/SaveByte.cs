namespace DevOperate
{
    /// <summary>What the device keeps with its work mode: whether it uses the camera's white balance (1/0).</summary>
    public class SaveByte
    {
        public byte UseWhiteBalance;
    }
}
