namespace DevOperate
{
    /// <summary>What the dialogs say of the current device.</summary>
    public static class DevicePublic
    {
        /// <summary>The current device's type and address, as "type address".</summary>
        public static string GetDevTypeAndAdd()
        {
            DevRelatedInfo rel = SystemData.Instance.CurrentDev;
            return rel.Type + " " + rel.Equipment;
        }
    }
}
