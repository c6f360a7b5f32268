namespace torlaNia
{
    /// <summary>
    /// Captions of the camera tile menu.
    /// </summary>
    public static class list
    {
        // Stretch.Uniform: the whole image, proportions kept.
        public const string CopyRight = "Fit";
        // Stretch.UniformToFill.
        public const string Config = "Fill";
        public const string ListHeadline = "Main camera";
    }
}
