using System.Collections.Generic;

namespace DevOperate
{
    /// <summary>
    /// A row of the GPIO types (table GPIOTYPE of DB.GPIOType_DbPath): the directions, and the types a
    /// GPIO parameter can take.
    /// </summary>
    public class GPIOType
    {
        public uint TYPENO { get; set; }
        public string TYPENAME { get; set; }
        public string TYPEVARARGE { get; set; }
        public string TYPERANGE { get; set; }

        public GPIOType()
        {
        }

        /// <summary>The first type that where (an SQL condition on GPIOTYPE) picks; an empty row when none.</summary>
        public GPIOType(string where)
        {
            foreach (GPIOType t in DB.Select<GPIOType>(DB.GPIOType_DbPath, "SELECT * FROM GPIOTYPE WHERE " + where))
            {
                TYPENO = t.TYPENO;
                TYPENAME = t.TYPENAME;
                TYPEVARARGE = t.TYPEVARARGE;
                TYPERANGE = t.TYPERANGE;
                break;
            }
        }

        /// <summary>The directions: the types the GPIO parameters belong to (their PARENT_NO).</summary>
        public static List<GPIOType> Directions(string dbPath)
        {
            return DB.Select<GPIOType>(dbPath, "SELECT * FROM GPIOTYPE WHERE TYPENO IN (SELECT PARENT_NO FROM GPIOPARAM)");
        }

        /// <summary>
        /// Every GPIO parameter (table GPIOPARAM) with its type: the type's columns named in columns,
        /// then the parameter's own.
        /// </summary>
        public List<GPIOTypeAndParam> Select(string dbPath, string columns)
        {
            return DB.Select<GPIOTypeAndParam>(dbPath, "SELECT " + columns +
                ",PARENT_NO,COMNO,COMNAME,PARAMNAME,CONTROL_TYPE,VARFUNCTION FROM GPIOPARAM JOIN GPIOTYPE USING (TYPENO)");
        }
    }
}
