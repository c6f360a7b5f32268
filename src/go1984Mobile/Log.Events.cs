/*
 * Declares the handler type for the log's new-entry notification.
 */
namespace go1984Mobile
{
    public partial class Log
    {
        public delegate void NewEntryEventHandler(object sender, NewEntryEventArgs e);
    }
}
