namespace DevOperate
{
    /// <summary>The level of a GPIO port: the low byte of a GPIO row's Param.</summary>
    public enum PortLevel
    {
        Low = 0,
        High = 1
    }
}
