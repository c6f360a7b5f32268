namespace go1984Mobile
{
    public partial class Log
    {
        // Stands for a string that the code hides.
        internal static string V8(string scrambled, int key) => string.Empty;

        [System.Security.SecuritySafeCritical]
        internal static string Ⴅ<T>(T value, char keyA, int keyB) => value.ToString();
    }
}
