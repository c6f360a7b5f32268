// PLACEHOLDER (skeleton): replaced by the live-stream issue.
namespace Wpf_Ijl.Weldavia.Ipp
{
    public class ijl
    {
        public enum IJLERR { IJL_OK = 0 }

        public struct JPEG_PROPERTIES { }

        public static unsafe byte* ijlErrorStr(IJLERR err) { return null; }
    }
}
