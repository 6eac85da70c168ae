namespace DevOperate
{
    /// <summary>Reads back what the current device keeps.</summary>
    public class SaveRec
    {
        public static readonly SaveRec Instance = new SaveRec();

        /// <summary>Asks the current device for its camera functions; the answer lands in DevParam.CurrentParam (DataReceive.ReadCameraSetEvent).</summary>
        public void GetCameraSet()
        {
            SystemData.Instance.CurrentDev.Send(DataFrame.CmdCameraRead, new byte[0]);
        }
    }
}
