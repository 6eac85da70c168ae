using System;

namespace WpfApp.Form
{
    /// <summary>Three values kept together (an entry of the AGC page's undo stacks).</summary>
    public class Group<T1, T2, T3> : Tuple<T1, T2, T3>
    {
        public Group(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3)
        {
        }
    }
}
