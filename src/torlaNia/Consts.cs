namespace torlaNia
{
    /// <summary>
    /// Scene files passed to MJpeg for the tiles of a view. Empty means no scene, i.e. the live
    /// stream.
    /// </summary>
    public static class Consts
    {
        public const string QualityThreshold = "";
        public const string QPictureThreshold = "";
    }

    /// <summary>
    /// Scene file of the main camera's live stream in a view: empty, no scene.
    /// </summary>
    public static class EyeImage
    {
        public const string Image = "";
    }
}
