namespace DevOperate
{
    /// <summary>The part of the device an answer belongs to (ProTools.WaitDeviceResponse hands it over with the answer).</summary>
    public enum FuncModel
    {
        GlobalModel,
        CamTrack,
        TestSignal,
        Test48
    }
}
