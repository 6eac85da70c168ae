using System.Data;

namespace DevOperate
{
    /// <summary>The value each control of each device holds, a row each: comboxText, comboxIndex, Device, usertype, value.</summary>
    public static class DevCmd
    {
        public static readonly DataTable DevDataRowManageDt = NewTable();

        private static DataTable NewTable()
        {
            DataTable table = new DataTable("DevDataRowManage");
            table.Columns.Add("comboxText", typeof(string));
            table.Columns.Add("comboxIndex", typeof(int));
            table.Columns.Add("Device", typeof(string));
            table.Columns.Add("usertype", typeof(string));
            table.Columns.Add("value", typeof(string));
            return table;
        }
    }
}
