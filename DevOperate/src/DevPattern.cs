namespace DevOperate
{
    /// <summary>How a device's channels are laid out: one by one, or several on one (Mul).</summary>
    public enum DevPattern
    {
        Single,
        Mul
    }
}
