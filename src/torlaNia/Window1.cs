/*
 * Part of the main window's code. It restores the window's starting state from saved settings,
 * reopening either the last camera or the last view. It turns connection events into calls on the
 * UI thread and disconnects hosts that use a license more often than it allows. It also fills the
 * camera and I/O lists from the active web client. The list builders run during initialization and
 * again once the saved host is selected, and each one enables ReloadTimer when a client is active.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using Kent.Boogaart.Windows.Controls;
using go1984Mobile;
using torlaNia.Properties;
using System.Xaml;


namespace torlaNia
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window 
    {

        /// <summary>
        /// Clearing the flag first marks the window as initialized before any of the following
        /// calls run.
        /// </summary>
        private void InitWindow()
        {
            bNeedWindowInit = false;

            // initialize L-values
            AlarmAllowed = false;
            // The lists are filled from the active web client before the saved mode is restored,
            // so the name lookups below have items to match against. The views list is emptied
            // before it is refilled.
            UpdateCameraListView();
            UpdateIOListView();
            ViewsListView.Items.Clear();
            UpdateViewsListView();

            // The first camera of the active client becomes the active one. With no client or no
            // cameras, ActiveCamera keeps whatever value it already had.
            if (GetActiveWC() != null)
            {
                if (GetActiveWC().CameraList != null)
                {
                    if (GetActiveWC().CameraList.Count > 0)
                    {
                        ActiveCamera = GetActiveWC().CameraList[0];
                    }
                }
            }

            Mode = ApplicationMode.Camera;

            if (ActiveCamera != null)
            {
                SaveOldState(ApplicationMode.Camera, ActiveCamera.Name);
            }
            else
            {
                // Without an active camera, the camera mode is saved with an empty name.
                SaveOldState(ApplicationMode.Camera, "");
            }

            // set layout mode
            SetLayout();

            // set last active mode if possible
            if (Settings.Default.LastActiveMode == ApplicationMode.Camera.ToString())
            {
                // set some default starting parameters
                if (Settings.Default.LastActiveHost == "")
                {
                    // With no saved host, the first host's domain and the active camera's name
                    // become the saved defaults, so the loops below have something to match.
                    Settings.Default.LastActiveHost = Hosts.Hosts[0].Domain;
                    Settings.Default.LastActiveName = ActiveCamera.Name;
                }

                for (int i = 0; i < HostsListView.Items.Count; i++)
                {
                    lwListViewItem HostItem = HostsListView.Items[i] as lwListViewItem;
                    // FindHostbyDomain gives a negative index when no host has that domain, and
                    // then no item is selected.
                    int HostIndex = Hosts.FindHostbyDomain(Settings.Default.LastActiveHost);

                    if (HostIndex >= 0)
                    {
                        if (HostItem.Guid == Hosts.Hosts[HostIndex].Guid)
                        {
                            HostItem.IsSelected = true;
                        }
                    }
                }

                // The lists are rebuilt and the main window is created after the host selection.
                // Then only the first camera whose name equals the saved name is switched to.
                UpdateCameraListView();
                UpdateIOListView();
                createMainWindow(null);

                for (int i = 0; i < CameraListView.Items.Count; i++)
                {
                    lwListViewItem CameraItem = CameraListView.Items[i] as lwListViewItem;

                    if (CameraItem.Content.ToString() == Settings.Default.LastActiveName)
                    {
                        SwichToCam(CameraItem.Content.ToString(), null);
                        SetLayout();
                        break;
                    }
                }
            }
            else
            {
                Boolean bViewFound = false;

                if (Settings.Default.LastActiveMode == ApplicationMode.View.ToString())
                {
                    // The position i in ViewsListView is also used to index Views.Views, so both
                    // must list the views in the same order.
                    for (int i = 0; i < ViewsListView.Items.Count - 1; i++)
                    {
                        System.Windows.Controls.ListViewItem ViewItem = (System.Windows.Controls.ListViewItem)ViewsListView.Items[i];

                        if (ViewItem.Content.ToString() == Settings.Default.LastActiveName)
                        {
                            // Before the view is shown, camera mode is set up and the first camera
                            // is switched to. The mode then changes to View, and the saved view is
                            // created by name.
                            Mode = ApplicationMode.Camera;
                            createMainWindow(null);

                            if (CameraListView.Items.Count > 0)
                            {
                                SwichToCam(((lwListViewItem)CameraListView.Items[0]).Content.ToString(), null);
                            }

                            Mode = ApplicationMode.View;
                            createMainWindow(Views.Views[i].Name);

                            // goBackTo records the restored view as the state to return to.
                            goBackTo.Mode      = ApplicationMode.View;
                            goBackTo.Parameter = Views.Views[i].Name;

                            ((System.Windows.Controls.ListViewItem)ViewsListView.Items[i]).IsSelected = true;

                            if (Views.Views[i].Timer != 0)
                            {
                                // Timer is read as seconds: a value of 10 gives a 10-second
                                // interval. The timer runs only while SwitchViewsButton is on, and
                                // a Timer of 0 leaves the timer untouched.
                                SwitchToViewTimer.Interval  = new TimeSpan(0, 0, Views.Views[i].Timer);
                                SwitchToViewTimer.IsEnabled = SwitchViewsButton.IsOn;
                            }

                            bViewFound = true;
                            break;
                        }
                    }
                }

                // This fallback covers a mode that is neither Camera nor View and a saved view
                // name that matches no item. It opens the active camera, if there is one.
                if (!bViewFound)
                {
                    createMainWindow(null);

                    if (ActiveCamera != null)
                    {
                        SwichToCam(ActiveCamera.Name, null);
                    }

                    SetLayout();
                }
            }

            // The resizer state is set last, once the final layout is known.
            EnableDisableResizer();
        }


        public void HandleConnected(object sender)
        {
            // LicenseMap counts uses per license code. HostMap holds the domain and port of the
            // first host that showed each code.
            Dictionary<string, int> LicenseMap = new Dictionary<string, int>();
            Dictionary<string, string> HostMap = new Dictionary<string, string>();

            // disconnect connection with view beyond license
            foreach (Hostlist.Host CurHost in Hosts.Hosts)
            {
                // The key joins domain and port, so the same domain on another port counts as a
                // different host.
                string New = CurHost.Domain + "🖧" + CurHost.Port;

                // Hosts without a web client or without a license code are not counted.
                if (CurHost.Wc == null) continue;
                if (CurHost.Wc.License.Code == null) continue;

                if (!LicenseMap.ContainsKey(CurHost.Wc.License.Code))
                {
                    LicenseMap.Add(CurHost.Wc.License.Code, 1);
                    HostMap.Add(CurHost.Wc.License.Code, New);
                }
                else
                {
                    // count congiruent hosts
                    if (HostMap[CurHost.Wc.License.Code] == New)
                    {
                        // A repeat of a code is counted only when its domain and port equal the
                        // first recorded ones. For example, two hosts both at the same domain and
                        // port with code X reach a count of 2. A host at another domain with code
                        // X stays uncounted.
                        LicenseMap[CurHost.Wc.License.Code] = LicenseMap[CurHost.Wc.License.Code] + 1;
                    }
                }

                // license is used more often than it covers
                if (LicenseMap[CurHost.Wc.License.Code] > CurHost.Wc.License.Count)
                {
                    foreach (lwListViewItem CurItem in HostsListView.Items)
                    {
                        if (CurItem.Guid == CurHost.Guid)
                        {
                            CurItem.ToolTip = torlaNia.Properties.Resources.LicenseTip;
                            CurItem.HasError = true;

                            CurHost.AllowReconnect = false;
                            CurHost.Wc.Disconnect();
                        }
                    }
                }
            }            
        }

        private void ConnectionStateEvent(object sender, EventArgs e)
        {
            // These handlers are raised by the web clients. Dispatcher.Invoke runs the handler on
            // the UI thread and blocks the caller until it finishes, so the list items can be
            // touched safely.
            Dispatcher.Invoke(DispatcherPriority.Normal, new del_HandleConnectionState(HandleConnectionState), sender, e);
        }

        private void ConnectedEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new del_HandleConnected(HandleConnected), sender);
        }

        private void DisconnectedEvent(object sender, EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new del_HandleDisConnected(HandleDisConnected));
        }

        /// <summary>
        /// Existing items are reused by position and only the missing ones are created. This keeps
        /// the item instances and their click handlers across reloads.
        /// </summary>
        private void UpdateIOListView()
        {
            if (GetActiveWC() != null)
            {
                for (int i = 0; i < GetActiveWC().IOList.Count; i++)
                {
                    if (i < IOListView.Items.Count)   // udpate values
                    {
                        lwIOListViewItem Item = (lwIOListViewItem)IOListView.Items[i];

                        // Each item stores the Guid of the active client's host, found by its
                        // domain. The click handler later uses this Guid to send the request to
                        // the right host.
                        Item.Guid       = Hosts.Hosts[Hosts.FindHostbyDomain(GetActiveWC().Host)].Guid;
                        Item.Content    = GetActiveWC().IOList[i].Name;
                        Item.IOStatus   = GetActiveWC().IOList[i].IsOn;
                        Item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // create new item for io list view
                        try
                        {
                            lwIOListViewItem IOItem = new lwIOListViewItem();
                            IOItem.Guid             = Hosts.Hosts[Hosts.FindHostbyDomain(GetActiveWC().Host)].Guid;

                            IOItem.Template         = IOControlTemplate;
                            IOItem.Content          = GetActiveWC().IOList[i].Name;
                            IOItem.IOStatus         = GetActiveWC().IOList[i].IsOn;

                            IOItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(IOListViewItem_PreviewMouseLeftButtonDown);
                            IOListView.Items.Add(IOItem);
                        }
                        catch (System.Exception ex)
                        {
                            // If an item cannot be created, the error is logged and that I/O is
                            // left out of the list.
                            log.Writeln(ex);
                        }
                    }
                }

                // hide remaining items
                for (int i = GetActiveWC().IOList.Count; i < IOListView.Items.Count; i++)
                {
                    lwIOListViewItem Item = (lwIOListViewItem)IOListView.Items[i];
                    Item.Visibility = Visibility.Hidden;
                }

                ReloadTimer.IsEnabled = true;
            }
        }

        private void IOListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lwIOListViewItem IOItem = sender as lwIOListViewItem;

            // The request carries the state the I/O is switched to, the opposite of the one the
            // item shows: "1" for on, "0" for off.
            string newState = IOItem.IOStatus ? "0" : "1";

            // The item's Guid picks the host whose client sends the switch request.
            go1984Mobile.WebClient Wc = Hosts.Hosts[Hosts.FindHostbyGuid(IOItem.Guid)].Wc;
            // Failures are ignored, as for a PTZ command; the response is closed at once.
            try
            {
                Wc.Get(go1984Mobile.Camera.LOCAL_GET_IO + "name=" + IOItem.Content + "&state=" + newState).Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unlike the I/O list, the camera list is cleared and rebuilt completely each time, and
        /// new click handlers are attached to the new items.
        /// </summary>
        private void UpdateCameraListView()
        {
            // create new items for camera list view
            CameraListView.Items.Clear();

            if (GetActiveWC() != null)
            {
                for (int i = 0; i < GetActiveWC().CameraList.Count; i++)
                {
                    lwListViewItem Item = new lwListViewItem();

                    Item.Content = GetActiveWC().CameraList[i].Name;
                    Item.Guid    = Hosts.Hosts[Hosts.FindHostbyDomain(GetActiveWC().Host)].Guid;

                    // active camera will be selected
                    if (ActiveCamera != null)
                    {
                        // A camera is selected only if it belongs to the same web client as the
                        // active camera and has the same name. Name alone is not enough, because
                        // cameras on different hosts may share a name.
                        if (GetActiveWC().CameraList[i].Recording.WebClient == ActiveCamera.Recording.WebClient)
                        {
                            if (GetActiveWC().CameraList[i].Name == ActiveCamera.Name)
                            {
                                Item.IsSelected = true;
                            }
                        }
                    }

                    Item.PreviewMouseLeftButtonDown += CameraListViewItem_PreviewMouseLeftButtonDown;
                    CameraListView.Items.Add(Item);
                }

                ReloadTimer.IsEnabled = true;
            }
        }
    }
}
