using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace torlaNia
{
  public partial class PTZButton : UserControl
  {
    public PTZButton() => InitializeComponent();

    /// <summary>
    /// The base of a PTZ request for one camera; the callers append the parameters.
    /// </summary>
    public static string CallClickPT(string web, string cameraName) => "/" + web + "/ptz?camera=" + Uri.EscapeDataString(cameraName);

    [System.Security.SecuritySafeCritical]
    static PTZButton() => LWCamControl.DeleteEventArgs.Ⴗ();
    [System.Security.SecuritySafeCritical]
    internal static System.Reflection.MethodInfo GetDelegateMethod<T0>(T0 handler, int key, short salt) where T0 : Delegate => handler.Method;

    [System.Security.SecuritySafeCritical]
    internal static string? GetAssemblyLocation<T0>(T0 assembly, char key, char salt) where T0 : System.Reflection.Assembly => assembly.Location;

    [System.Security.SecuritySafeCritical]
    internal static void SetUpdateSourceTrigger<T0>(T0 binding, System.Windows.Data.UpdateSourceTrigger trigger, int key, short salt) where T0 : System.Windows.Data.Binding => binding.UpdateSourceTrigger = trigger;

    [System.Security.SecuritySafeCritical]
    internal static void SetPointX(ref Point point, double x, int key, char salt) => point.X = x;

    [System.Security.SecuritySafeCritical]
    internal static object? FindElementResource<T0, T1>(T0 element, T1 resourceKey, int key, char salt) where T0 : FrameworkElement => element.FindResource(resourceKey);

    [System.Security.SecuritySafeCritical]
    internal static string? ConcatStrings<T0, T1, T2, T3>(T2 first, T0 second, T1 third, T3 fourth, int key, int salt) where T0 : class where T1 : class where T2 : class where T3 : class => string.Concat((string)(object)first, (string)(object)second, (string)(object)third, (string)(object)fourth);

    [System.Security.SecuritySafeCritical]
    internal static void SetIsExpanded<T0>(T0 item, bool isExpanded, int key, char salt) where T0 : TreeViewItem => item.IsExpanded = isExpanded;

    [System.Security.SecuritySafeCritical]
    internal static string? GetSubstring<T0>(T0 text, int startIndex, short key, char salt) where T0 : class => ((string)(object)text).Substring(startIndex);

    [System.Security.SecuritySafeCritical]
    internal static double GetThicknessLeft(ref Thickness thickness, short key, int salt) => thickness.Left;

    [System.Security.SecuritySafeCritical]
    internal static bool IsInstanceOf<T0, T1>(T0 type, T1 value, int key, char salt) where T0 : Type => type.IsInstanceOfType(value);

    [System.Security.SecuritySafeCritical]
    internal static void RemoveElement<T0, T1>(T1 children, T0 element, int key, char salt) where T0 : UIElement where T1 : UIElementCollection => children.Remove(element);

    [System.Security.SecuritySafeCritical]
    internal static void SetPanelBackground<T0, T1>(T0 panel, T1 brush, int key, char salt) where T0 : Panel where T1 : System.Windows.Media.Brush => panel.Background = brush;

    [System.Security.SecuritySafeCritical]
    internal static System.Windows.Input.MouseDevice GetMouseDevice<T0>(T0 args, int key, char salt) where T0 : System.Windows.Input.MouseEventArgs => args.MouseDevice;

    [System.Security.SecuritySafeCritical]
    internal static double GetTotalMilliseconds(ref TimeSpan span, char key, char salt) => span.TotalMilliseconds;

    [System.Security.SecuritySafeCritical]
    internal static void SetToolTip<T0, T1>(T0 element, T1 toolTip, short key, int salt) where T0 : FrameworkElement => element.ToolTip = toolTip;
  }
}
