using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace torlaNia
{
  public class PTZButton : UserControl, System.Windows.Markup.IComponentConnector
  {
    internal PTZButton ptzButtonControl;

    internal BeginStoryboard? beginStoryboard1;

    internal BeginStoryboard? beginStoryboard2;

    internal BeginStoryboard? beginStoryboard3;

    internal Grid? grid;

    internal System.Windows.Shapes.Path? path;

    private bool contentLoaded;

    public PTZButton() => InitializeComponent();

    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (contentLoaded)
      {
        return;
      }

      contentLoaded = true;
      Uri resourceLocater = new("/torlaNia;component/webcam/ptzbuttonsctrl.xaml", UriKind.Relative);

      LWCamControl.PrevNextSceneEventArgs.Ⴀ<object, Uri>(this, (Uri?)resourceLocater, '\u0361', 878);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          ptzButtonControl = (PTZButton)target;
          break;
        case 2:
          beginStoryboard1 = (BeginStoryboard)target;
          break;
        case 3:
          beginStoryboard2 = (BeginStoryboard)target;
          break;
        case 4:
          beginStoryboard3 = (BeginStoryboard)target;
          break;
        case 5:
          grid = (Grid)target;
          break;
        case 6:
          path = (System.Windows.Shapes.Path)target;
          break;
        default:
          this.contentLoaded = true;
          break;
      }
    }
    [System.Security.SecuritySafeCritical]
    static PTZButton() => LWCamControl.DeleteEventArgs.Ⴗ();
    [System.Security.SecuritySafeCritical]
    internal static System.Reflection.MethodInfo GetDelegateMethod<T0>(T0 handler, int key, short salt) where T0 : Delegate => ((Delegate)handler).Method;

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
