/*
 * Casts its generic argument to AssemblyName and returns that assembly's simple name.
 */
namespace torlaNia
{
    using System.Reflection;
    using System.Security;

    public partial class lwOverlay
    {
        [SecuritySafeCritical]
        internal static string Ⴐ<T>(T name, char keyA, char keyB) =>
            ((AssemblyName)(object)name).Name;
    }
}
