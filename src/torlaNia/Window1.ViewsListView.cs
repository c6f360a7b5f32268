/*
 * Manages the views list in the main window: renaming a view, deleting it, switching to it by
 * click, and moving through it with the arrow keys. Each switch first records the target in
 * goBackTo through SaveOldState, then sets Mode and rebuilds the display with createMainWindow.
 * Edits to the Views collection are written out with SaveViews. SwitchToViewTimer is stopped
 * before a switch and rearmed from the chosen item's AutoUpdate seconds, running only while
 * SwitchViewsButton is on.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using torlaNia.Properties;
using go1984Mobile;

namespace torlaNia {
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window {

        /// <summary>
        /// Linear scan with exact, case-sensitive name comparison; stops at the first match and
        /// returns false for an empty list.
        /// </summary>
        private bool ViewNameExists(string sView) {
            bool exists = false;
            for (int i = 0; i < Views.Views.Count; i++)
                if (Views.Views[i].Name == sView) {
                    exists = true;
                    break;
                }
            return exists;
        }

        private void ViewItem_Rename(object sender, RoutedEventArgs e) {
            if (!ChangesEnabled())
                return;

            lwListViewItem lwli = sender as lwListViewItem;

            // The view is found by the item's old Content, so this lookup must run before Content
            // is overwritten on the next line.
            Views.Views[Views.FindView(lwli.Content as string)].Name = lwli.NewValue.ToString();
            lwli.Content = lwli.NewValue.ToString();

            // The renamed view becomes the return target under its new name.
            SaveOldState(ApplicationMode.View, lwli.NewValue.ToString());
            SaveViews();
        }
        void ViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            object source = e.OriginalSource;
            lwListViewItem lwli = sender as lwListViewItem;

            if (ChangesEnabled())
                lwli.Opacity = 1;
            else
                lwli.Opacity = 0.99;

            if (e.ClickCount == 1) {
                // A Path click on an already selected item is only acted on if it is the delete
                // glyph; a Path click on an unselected item falls to the next branch and switches
                // to that view.
                if (source is System.Windows.Shapes.Path && lwli.IsSelected) {
                    if ((source as System.Windows.Shapes.Path).Name == torlaNia.Properties.Resources.ResourceNames.DeleteView
                        && ChangesEnabled()) {
                        if (MessageBox.Show(torlaNia.Properties.Resources.DeleteView, "",
                            MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.OK) {

                            SwitchToViewTimer.IsEnabled = false;

                            // Removes the entry at LastactiveView rather than searching by the
                            // clicked item's name.
                            Views.Views.RemoveAt(Views.LastactiveView);
                            ViewsListView.Items.Remove(lwli);
                            // With more than one item left the first view becomes active;
                            // otherwise the display falls back to the first camera in
                            // CameraListView.
                            if (ViewsListView.Items.Count > 1) {
                                SaveOldState(ApplicationMode.View, Views.Views[0].Name);
                                Mode = ApplicationMode.View;

                                createMainWindow(Views.Views[0].Name);
                                (ViewsListView.Items[0] as ListViewItem).IsSelected = true;

                                lwListViewItem first = (lwListViewItem)ViewsListView.Items[0];
                                if (first.AutoUpdate != 0) {
                                    // AutoUpdate is taken as whole seconds, e.g. 30 gives a
                                    // 30-second interval; a zero value leaves the timer disabled.
                                    SwitchToViewTimer.Interval = new TimeSpan(0, 0, (int)first.AutoUpdate);
                                    SwitchToViewTimer.IsEnabled = SwitchViewsButton.IsOn;
                                }
                            } else {
                                SaveOldState(ApplicationMode.Camera, ((ListViewItem)CameraListView.Items[0]).Content.ToString());
                                Mode = ApplicationMode.Camera;

                                SetLayout();
                                createMainWindow(null);
                                ViewCanvas.Children.Clear();
                                SwichToCam(((ListViewItem)CameraListView.Items[0]).Content.ToString(), null);
                            }
                        }
                        // Runs after the dialog whether the user chose OK or Cancel.
                        SaveViews();
                    }
                } else if (source is System.Windows.Controls.Grid ||
                    source is System.Windows.Controls.TextBlock ||
                    source is System.Windows.Shapes.Path ||
                    source is System.Windows.Controls.Border) {
                    // The timer and alarms are switched off before the view changes, and the timer
                    // is only re-enabled below if the item has an AutoUpdate value.
                    SwitchToViewTimer.IsEnabled = false;
                    AlarmAllowed = false;
                    disableSaveViewButton();

                    SaveOldState(ApplicationMode.View, (string)lwli.Content);

                    Mode = ApplicationMode.View;
                    createMainWindow((string)lwli.Content);

                    if (lwli.AutoUpdate != 0) {
                        SwitchToViewTimer.Interval = new TimeSpan(0, 0, (int)lwli.AutoUpdate);
                        SwitchToViewTimer.IsEnabled = SwitchViewsButton.IsOn;
                    }

                    // When changes are disabled the clicked item is selected here explicitly.
                    if (!ChangesEnabled())
                        lwli.IsSelected = true;
                    // Marking the event handled stops the ListView's own mouse handling of this
                    // click.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// goBackTo holds the mode and the view or camera name to return to later.
        /// </summary>
        private void SaveOldState(ApplicationMode mode, string Parameter) {
            goBackTo.Mode = mode;
            goBackTo.Parameter = Parameter;
        }
        private void ViewsListView_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Up || e.Key == Key.Down) {
                // Arrow keys onto the "New" entry start creating a view through the add handler,
                // passing null event arguments; any other entry is shown at once.
                if (((ListViewItem)ViewsListView.SelectedItem).Content.ToString() != torlaNia.Properties.Resources.New) {
                    AlarmAllowed = false;
                    disableSaveViewButton();
                    Mode = ApplicationMode.View;

                    createMainWindow(((ListViewItem)ViewsListView.SelectedItem).Content.ToString());
                } else
                    AddViewItem_PreviewMouseLeftButtonDown(this, null);
            }
        }
    }
}
