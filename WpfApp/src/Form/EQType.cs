using WpfApp.Form;

namespace WpfApp.Form
{
    /// <summary>
    /// 이퀄라이저 포인트 타입
    /// </summary>
    public enum EQType
    {
        /// <summary>
        /// Zero value, so an unset point type is EQ, not a filter.
        /// </summary>
        EQ,
        Hpf,
        Lpf
    }
    public enum EQChangeType 
    {
        Magnitude,
        Phase,
    }
}
