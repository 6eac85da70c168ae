using WpfApp.CommonData;

namespace DevOperate
{
    /// <summary>How a device works: alone or as part of a console, and which rules group it is in.</summary>
    public class WorkBaseInfo
    {
        public WorkModel workModel;
        public int rulesGroup;
    }
}
