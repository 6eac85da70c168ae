using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>A device's presets as FrmMask offers them to choose: the device (DevGuid), its presets, and those to import with their names.</summary>
    public class PresentCheckedDev
    {
        public string DevGuid;
        public List<PresentDefineAndChecked> DefineGuids = new List<PresentDefineAndChecked>();
        public List<PresentImportDefine> PresentImportDefines = new List<PresentImportDefine>();
    }
}
