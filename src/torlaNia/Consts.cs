namespace torlaNia
{
    /// <summary>
    /// Scene files passed to MJpeg for the tiles of a view. Empty means no scene, i.e. the live
    /// stream.
    /// </summary>
    public static class Consts
    {
        public const string FullQualityScene = "";
        public const string ReducedQualityScene = "";
    }

    /// <summary>
    /// Scene file of the main camera's live stream in a view: empty, no scene.
    /// </summary>
    public static class EyeImage
    {
        public const string MainCameraScene = "";
    }
}
