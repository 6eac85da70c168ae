namespace DevOperate
{
    /// <summary>A view's hold on device data: the data of the device it shows.</summary>
    public class DevData
    {
        public DevMess CurMess;

        // channel copy dialog
        /// <summary>The names of the input channels.</summary>
        public static readonly string[] _input3 = { "IN1", "IN2", "IN3", "IN4", "IN5", "IN6", "IN7", "IN8" };
        /// <summary>The texts of DevMessage.DefValue: the functions a channel copy can take (a bit each), then their heading.</summary>
        public const int DEFVALUENUM = 6;
    }
}
