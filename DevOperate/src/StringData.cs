using WpfApp.Operation;

namespace DevOperate
{
    /// <summary>
    /// Device texts between what the device keeps and what the views show: names, factory names and
    /// group names go through their group of the language table ([DeviceName], [FactoryName],
    /// [DeviceGroup.type]: key = as the device keeps it, text = as shown); a text the table does not
    /// hold stays as it is.
    /// </summary>
    public static class StringData
    {
        private static readonly MultiLang Lang = new MultiLang();

        /// <summary>A device name as shown.</summary>
        public static string TransName(string name)
        {
            return Lang.getByKeyV2("DeviceName", name);
        }

        /// <summary>A device name shown, as the device keeps it.</summary>
        public static string TransType(this string text)
        {
            return Lang.getKeyByText("DeviceName", text);
        }

        /// <summary>A factory name as lang asks: "en" as the device keeps it, otherwise as shown.</summary>
        public static string TransFacName(this string name, string lang)
        {
            return lang == "en" ? Lang.getKeyByText("FactoryName", name) : Lang.getByKeyV2("FactoryName", name);
        }

        /// <summary>A group name of a device of factoryType (a DevType), as shown.</summary>
        public static string TransAppDevInfoGroup(this string group, int factoryType)
        {
            return Lang.getByKeyV2("DeviceGroup." + (DevType)factoryType, group);
        }

        /// <summary>A group name shown, as a device of factoryType keeps it.</summary>
        public static string GetSpecifiedGroupNameByAppName(this string text, int factoryType)
        {
            return Lang.getKeyByText("DeviceGroup." + (DevType)factoryType, text);
        }

        public static bool IsNullOrEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        /// <summary>A dialog text in the language of the table (group 1.14, as FrmWinBase.GetText).</summary>
        public static string TransToX(this string text)
        {
            return Lang.getByKeyV2("1.14", text);
        }
    }
}
