namespace torlaNia
{
    /// <summary>
    /// Holds hidden strings of the player.
    /// </summary>
    internal static class go1984Player
    {
        // Stands for a string that the code hides.
        internal static string Ⴜ(int keyA, System.Type keyB, int keyC, int keyD) => string.Empty;

        internal static class lwFileTreeViewItem
        {
            // Stands for a string that the code hides.
            internal static string Ⴃ(long keyA, int keyB, int keyC) => string.Empty;
        }

        internal static class lwDriveTreeViewItem
        {
        }
    }
}
