using DevOperate;

namespace WpfApp.Control
{
    /// <summary>A data context that knows which device's data its controls show.</summary>
    public interface IDevData
    {
        DevData DevData { get; }
    }
}
