namespace WpfApp.Form.SubForm
{
    /// <summary>The names of the GPIO tables: the types a combo box lists, and a port's general setting.</summary>
    public static class TableCName
    {
        public const string GPIOTYPE = "GPIOTYPE";
        public const string GPIOGeneral = "GPIOGENERAL";
    }
}
