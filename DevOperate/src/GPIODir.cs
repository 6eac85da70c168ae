namespace DevOperate
{
    /// <summary>A GPIO port's direction: the TYPENO of its row in the GPIO database.</summary>
    public enum GPIODir
    {
        Input = 1,
        Output = 2
    }
}
