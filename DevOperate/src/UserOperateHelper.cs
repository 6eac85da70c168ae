namespace DevOperate
{
    /// <summary>Records what the user does to a device in the program's log.</summary>
    public static class UserOperateHelper
    {
        /// <summary>Records operation oper (described by text) on the device dev (DevicePublic.GetDevTypeAndAdd).</summary>
        public static void UserOperRecord(string dev, UserOper oper, string text)
        {
            Log.Add(dev + " " + oper + " " + text);
        }
    }
}
