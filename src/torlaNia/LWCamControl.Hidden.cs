using System.Reflection;
using System.Security;

namespace torlaNia
{
    public partial class LWCamControl
    {
        public partial class DeleteEventArgs
        {
            // Stands for a hidden call with no arguments and no result.
            [SecuritySafeCritical]
            internal static void Ⴗ()
            {
            }
        }

        public partial class ClickEventArgs
        {
            [SecuritySafeCritical]
            internal static Assembly Ⴅ(int keyA, int keyB) => Assembly.GetExecutingAssembly();
        }
    }
}
