/*
 * Gives SDI matrices their own singleton, reusing the HDMI matrix preset saving.
 */
namespace DevOperate
{
    public class Device_Sdi_Mats : Device_Hdmi_Mats
    {
        public static new readonly Device_Sdi_Mats Instance = new Device_Sdi_Mats();
    }
}
