using DevOperate;

namespace WpfApp.Form.SubForm
{
    public static class DeviceCommon
    {
        /// <summary>Queues a GPIO row for CmdClient.TransferData; false when there is no device to send it to.</summary>
        public static bool ComDoOperate(GPIOOperate operate)
        {
            return CmdClient.Add(DataFrame.CmdGPIOOperate, operate.ToData());
        }
    }
}
