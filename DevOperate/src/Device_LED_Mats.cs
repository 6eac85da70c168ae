/*
 * Gives LED matrices their own singleton, reusing the HDMI matrix preset saving.
 */
namespace DevOperate
{
    public class Device_LED_Mats : Device_Hdmi_Mats
    {
        public static new readonly Device_LED_Mats Instance = new Device_LED_Mats();
    }
}
