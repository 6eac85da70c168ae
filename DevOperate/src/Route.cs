namespace DevOperate
{
    /// <summary>The routing view's data.</summary>
    public static class Route
    {
        /// <summary>One route: the audio channel it carries and whether it is on.</summary>
        public class RouteInfo
        {
            public int AudioIndex;
            public bool Enable;

            public RouteInfo(int audioIndex, bool enable)
            {
                AudioIndex = audioIndex;
                Enable = enable;
            }
        }
    }
}
