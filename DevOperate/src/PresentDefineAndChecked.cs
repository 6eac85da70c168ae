namespace DevOperate
{
    /// <summary>A preset named in a preset file (its id, PresentDefine.ID) and whether it is chosen.</summary>
    public class PresentDefineAndChecked
    {
        public string Guid { get; set; }
        public bool IsChecked { get; set; } = true;
    }
}
