namespace DevOperate
{
    /// <summary>Texts of device parameters.</summary>
    public static class DevOpMessage
    {
        /// <summary>
        /// The text of value of the parameter name: the ValueName of the value its definition
        /// (DevMess.Pdlst) lists among its Vals, else the number followed by unit.
        /// </summary>
        public static string ParamValueToText(string name, uint value, string unit)
        {
            Param def = DevMess.Pdlst.Find(d => string.Equals(d.Key, name, System.StringComparison.OrdinalIgnoreCase));
            Param named = def == null ? null : def.Vals.Find(v => v.Value == value && v.ValueName != null);
            return named != null ? named.ValueName : value + unit;
        }
    }
}
