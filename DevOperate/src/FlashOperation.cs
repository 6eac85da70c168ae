namespace DevOperate
{
    /// <summary>What the device's flash is doing, as its data last said (DevMess.FlashState).</summary>
    public enum FlashOperation
    {
        Unknown,
        SectNum,
        WriteFlashSect,
        WriteFlashPage,
        ReadFlashSect,
        ReadFlashPage,
        CheckFlashSect,
        EraseFlash,
        Update,
        Settings,
        Setting_RecoverFactory,
        Setting_Save
    }
}
