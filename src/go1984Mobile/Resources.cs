namespace go1984Mobile
{
    /// <summary>
    /// Texts of the client library.
    /// </summary>
    public static class Resources
    {
        public static string CannotLoadSoundFile = "The sound file cannot be loaded.";
    }
}
