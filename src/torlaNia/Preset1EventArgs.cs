namespace torlaNia
{
    /// <summary>
    /// Parameter names of the PTZ request.
    /// </summary>
    public class Preset1EventArgs
    {
        public static string Preset = "&preset=";
        public static string Pan = "&pan=";
        public static string Tilt = "&tilt=";
        public static string Zoom = "&zoom=";
        public static string StepZoom = "&stepzoom=";
    }
}
