using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A row of the centre-control types, controls and their parameters (table CONTROLTYPEANDPARAM of
    /// DB.ControlTypeAndParam_DbPath). PARENT_NO links a row to the one above it; REGISTER is the head of
    /// the frames it builds; VARFUNCTION its code text.
    /// </summary>
    public class ControlTypeAndParam
    {
        public uint TYPENO { get; set; }
        public uint PARENT_NO { get; set; }
        public uint CONTROLNO { get; set; }
        public string CONTROLNAME { get; set; }
        public uint COMNO { get; set; }
        public string COMNAME { get; set; }
        public string VARARGE { get; set; }
        public string RANGE { get; set; }
        public string VARFUNCTION { get; set; }
        public string REGISTER { get; set; }

        /// <summary>Every row: the columns named in columns, then the links and the parameter's own.</summary>
        public List<ControlTypeAndParam> Select(string dbPath, string columns)
        {
            return DB.Select<ControlTypeAndParam>(dbPath, "SELECT " + columns + ",TYPENO,PARENT_NO,VARARGE,RANGE FROM CONTROLTYPEANDPARAM");
        }
    }
}
