namespace DevOperate
{
    /// <summary>
    /// One preset of a device (DataAccess.GetDefdefine): its id (its number as text), its number
    /// (from 1) and index (from 0), the control channel it is for (from 1) and its name.
    /// </summary>
    public class PresentDefine
    {
        public string ID;
        public int Preset;
        public int Index;
        public int CtrlChannel;
        public string Name;
    }
}
