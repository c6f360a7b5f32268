namespace go1984Mobile.I18N
{
    /// <summary>
    /// Texts of the client library.
    /// </summary>
    public static class StringResources
    {
        public static string ErrorOccured = "An error occurred.";
    }
}
