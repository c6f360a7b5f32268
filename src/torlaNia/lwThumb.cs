/*
 * A WPF user control that loads its markup on construction and exposes static one-line helpers,
 * each forwarding to a single WPF or System.Drawing member. The helpers share no state, and their
 * trailing key arguments are never read.
 */
namespace torlaNia
{
    using System.Collections;
    using System.Security;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public partial class lwThumb : UserControl
    {
        public lwThumb()
        {
            // Builds the control's markup-defined content, so named elements exist only after this
            // call.
            this.InitializeComponent();
        }

        [SecuritySafeCritical]
        internal static Visibility GetVisibility<T>(T element, short keyA, char keyB) where T: UIElement =>
            element.Visibility;

        [SecuritySafeCritical]
        internal static double GetActualWidth<T>(T column, char keyA, int keyB) where T: ColumnDefinition =>
            column.ActualWidth;

        [SecuritySafeCritical]
        internal static IEnumerator GetChildEnumerator<T>(T children, int keyA, char keyB) where T: UIElementCollection =>
            children.GetEnumerator();

        /// <summary>
        /// The rectangle is passed by reference, and its Y value is returned as the top edge.
        /// </summary>
        [SecuritySafeCritical]
        internal static int GetTop(ref System.Drawing.Rectangle rect, char keyA, short keyB) =>
            rect.Y;

        /// <summary>
        /// The index must fall within the collection's range.
        /// </summary>
        [SecuritySafeCritical]
        internal static DoubleKeyFrame GetKeyFrame<T>(T keyFrames, int index, char keyA, char keyB) where T: DoubleKeyFrameCollection =>
            keyFrames[index];

        [SecuritySafeCritical]
        internal static void SetBrushTransform<T, T1>(T brush, T1 transform, char keyA, char keyB) where T: Brush where T1: Transform =>
            brush.Transform = transform;

        /// <summary>
        /// A text or caption that is not a string becomes null through the as casts.
        /// </summary>
        [SecuritySafeCritical]
        internal static MessageBoxResult ShowMessage<T, T1>(T1 text, T caption, short keyA, char keyB) where T: class where T1: class =>
            MessageBox.Show(text as string, caption as string);

        /// <summary>
        /// A plain holder for one thumbnail's caption, brush, source and selection flag.
        /// </summary>
        internal sealed class ThumbImageInfo
        {
            internal string Caption;
            internal ImageBrush Brush;
            internal string Source;
            internal bool IsSelected;

            internal ThumbImageInfo()
            {
            }
        }
    }
}
