namespace torlaNia
{
    /// <summary>
    /// Debug output of the client, written to the trace listeners.
    /// </summary>
    public static class Debug
    {
        public enum debugLevel
        {
            ERROR
        }

        public static void Output(string message, debugLevel level)
        {
            System.Diagnostics.Trace.WriteLine(level + ": " + message);
        }
    }
}
