using System;
using System.Reflection;
using System.Security;
using System.Windows;

namespace torlaNia
{
    public partial class LWCamControl
    {
        public partial class PrevNextSceneEventArgs
        {
            [SecuritySafeCritical]
            internal static void Ⴀ<T1, T2>(T1 component, T2 resourceLocator, char keyA, int keyB) where T1: class where T2: Uri =>
                Application.LoadComponent(component, resourceLocator);
        }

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
