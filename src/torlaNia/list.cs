namespace torlaNia
{
    /// <summary>
    /// Captions of the camera tile menu.
    /// </summary>
    public static class list
    {
        // Stretch.Uniform: the whole image, proportions kept.
        public const string Fit = "Fit";
        // Stretch.UniformToFill.
        public const string Fill = "Fill";
        public const string MainCamera = "Main camera";
    }
}
