/*
 * Gives the dialogs' commands names whose values are DataFrame's command codes. Because the enum's
 * base type is byte, a member casts straight to the code byte a frame carries.
 */
namespace DevOperate
{
    /// <summary>The commands of the camera, test-signal and lock dialogs: their codes in the frame (DataFrame).</summary>
    public enum Cmd_Type : byte
    {
        /// <summary>
        /// The camera settings are written with CamPrefix and read back with GetCamPrefix, whose
        /// answer CamSet.Trans parses.
        /// </summary>
        CamPrefix = DataFrame.CmdCamPrefix,
        GetCamPrefix = DataFrame.CmdGetCamPrefix,
        CamMotion = DataFrame.CmdCamMotion,
        CamZoom = DataFrame.CmdCamZoom,
        CamFocus = DataFrame.CmdCamFocus,
        CamIris = DataFrame.CmdCamIris,
        CamArrayPara = DataFrame.CmdCamArrayPara,
        SendSaveInfo = DataFrame.CmdSendSaveInfo,
        ChangeMode = DataFrame.CmdChangeMode,
        SourceIn_Out = DataFrame.CmdSourceIn_Out,
        ChannelMute = DataFrame.CmdChannelMute,
        SignalControl = DataFrame.CmdSignalControl,
        SetHundredOtherSet = DataFrame.CmdSetHundredOtherSet,
        GetHundredOtherSet = DataFrame.CmdGetHundredOtherSet,
        SendPressLock = DataFrame.CmdSendPressLock,
        SendLock = DataFrame.CmdSendLock
    }
}
