namespace Common
{
    /// <summary>Which unit of a linked pair a device is (DevMess.ID).</summary>
    public enum DevUnitType
    {
        Local,
        Remote
    }
}
