using System.Linq;
using System.Windows.Controls;

namespace torlaNia
{
    /// <summary>
    /// Re-define a checkbox control, which can raise a CheckedChanged event.
    /// Note: to enable the new checkbox, if you use the Design interface of Visual Studio 2010, change the class from System.Windows.Controls.CheckBox to lwCheckBox manually within XAML
    /// </summary>
    public class lwCheckBox : System.Windows.Controls.CheckBox
    {
        #region Assistant Function
        /// <summary>
        /// Trigger the CheckedChanged event
        /// </summary>
        private void RaiseCheckedChangedEvent()
        {
            // The event comes from lwListViewItem, so listeners subscribe to
            // lwListViewItem.CheckedChangedEvent, and the args carry no checked state.
            // This checkbox is the source, so handlers read IsChecked from it.
            this.RaiseEvent(new System.Windows.RoutedEventArgs(lwListViewItem.CheckedChangedEvent));
            var box = new System.Windows.Controls.CheckBox();
        }
        #endregion
    }
}
