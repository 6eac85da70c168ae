using System.Threading;

namespace DevOperate
{
    /// <summary>One gain of a device's AL unit: its value, whether it is on, and the audio channel it works on.</summary>
    public class AlGain
    {
        public float Value;
        public bool vEnable = true;
        public int AudioIndex;

        public AlGain(int audioIndex)
        {
            AudioIndex = audioIndex;
        }

        /// <summary>The route this gain makes in the routing view.</summary>
        public Route.RouteInfo GetRouteInfo()
        {
            return new Route.RouteInfo(AudioIndex, vEnable);
        }

        /// <summary>Holds off other threads' reads and writes of the gain until UnlockObject.</summary>
        public void LockObject()
        {
            Monitor.Enter(this);
        }

        public void UnlockObject()
        {
            Monitor.Exit(this);
        }
    }
}
