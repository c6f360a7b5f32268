namespace torlaNia
{
    /// <summary>
    /// What the main window shows: one camera, a view of several, recordings, and so on.
    /// </summary>
    public enum ApplicationMode
    {
        Camera,
        View,
        Recording,
        Live,
        LocalRecording,
        Screenshot,
        Edit,
        New,
        Desktop
    }

    /// <summary>
    /// The editing mode of an earlier version, now a mode of ApplicationMode.
    /// </summary>
    public static class EditMode
    {
        public const ApplicationMode Default = ApplicationMode.Edit;
    }
}
