namespace torlaNia
{
    public partial class lwJoystik
    {
        public delegate void MoveEventHandler(object sender, MoveEventArgs e);

        // Stands for a string that the code hides.
        internal static string Ⴜ(int keyA, System.Type keyB, int keyC, char keyD) => string.Empty;
    }
}
