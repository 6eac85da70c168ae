using System.Collections.Generic;
using DevOperate;
using WpfApp.Operation;

namespace WpfApp.CommonData
{
    public static class SystemHelper
    {
        public static DevRelatedInfo GetCurDevRel()
        {
            return DevDataOpr.Instance.CurRelatedInfo;
        }

        /// <summary>The text of a unit ({unit, language table path}) from the table's [Unit] group; the unit itself when it has none.</summary>
        public static string GetUnitText(string[] unitAndTable)
        {
            string text;
            return MultiLang.Load(unitAndTable[1]).TryGetValue("Unit/" + unitAndTable[0], out text) ? text : unitAndTable[0];
        }
    }
}
