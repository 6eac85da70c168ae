namespace DevOperate
{
    /// <summary>Kinds of component a device is (DevRelatedInfo.CompID); 0 is none of them.</summary>
    public enum COMP_TYPE_E
    {
        COMP_TYPE_HOST = 1
    }
}
