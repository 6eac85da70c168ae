namespace DevOperate
{
    public static class DataHelper
    {
        /// <summary>The kinds of name a device keeps: its presets'.</summary>
        public enum eParam
        {
            PresentParam
        }
    }
}
