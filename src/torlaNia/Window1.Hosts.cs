/*
 * Loads the saved host list from hosts.xml in the app data folder, shows each host as a list view
 * item with a trailing "new" item, and handles clicks that add, edit, delete or select hosts. The
 * shared Hosts list and HostsListView are kept in step through the Guid each item carries, which
 * the handlers resolve with FindHostbyGuid. Adding and editing both go through EditHost, which
 * shows the HostSettings dialog modally and reports whether a reconnect is required. On that
 * result the list is saved and the host's WebClient is built or reconfigured, connecting when
 * ConnectButton is on, and the camera and IO views are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using go1984Mobile;
using Microsoft.Win32;
using System.Xml.Serialization;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        /// <summary>
        /// Any failure to open or deserialize hosts.xml, such as a missing file on first run,
        /// leaves an empty Hostlist, so the view then holds only the "new" item.
        /// </summary>
        private void LoadHostsListView()
        {
            // display the started hosts in the listview
            try
            {
                // load cameras
                try
                {
                    XmlSerializer ser = new XmlSerializer(typeof(Hostlist));
                    using (TextReader reader = new StreamReader(Path.Combine(AppDataPath, "hosts.xml")))
                    {
                        Hosts = (Hostlist)ser.Deserialize(reader);
                        reader.Close();
                    }
                }
                catch (Exception)
                {
                    Hosts = new Hostlist();
                }

                if (Hosts == null)
                    Hosts = new Hostlist();

                bool ChangesNeeded = false;

                for (int i = 0; i < Hosts.Hosts.Count; i++)
                {
                    // Items are matched to hosts by Guid, so a host stored without one gets a
                    // fresh Guid here, and the list is saved so the Guid persists.
                    if (Hosts.Hosts[i].Guid == null)
                    {
                        Hosts.Hosts[i].Guid = Guid.NewGuid().ToString();
                        ChangesNeeded = true;
                    }

                    lwListViewItem newHost = new lwListViewItem();
                    newHost.Template = (ControlTemplate)FindResource("ConfigListViewItem");

                    newHost.Content = Hosts.Hosts[i].Name;
                    newHost.Guid = Hosts.Hosts[i].Guid;
                    newHost.PreviewMouseLeftButtonDown += HostsItem_PreviewMouseLeftButtonDown;
                    HostsListView.Items.Add(newHost);

                    // create webclient objects...
                    Hosts.Hosts[i].Wc = new WebClient(
                        log,
                        Hosts.Hosts[i].Domain,
                        Hosts.Hosts[i].Port,
                        Hosts.Hosts[i].Username,
                        Hosts.Hosts[i].PasswordClear,
                        "DesktopClient",
                        Hosts.Hosts[i].isSSL);

                    // ChangesNeeded is never reset inside the loop, so once any host has received
                    // a Guid the list is saved on that iteration and on every later one.
                    if (ChangesNeeded)
                    {
                        // save new hostlist with guids...
                        SaveHostsListView();
                    }
                }

                // This item is always added last; AddHostItem_PreviewMouseLeftButtonDown relies on
                // that by inserting new hosts at Count - 1, just before it.
                lwListViewItem item = new lwListViewItem();
                item.Style = (Style)this.FindResource("HostListViewItemStyle");
                item.Template = (ControlTemplate)this.FindResource("NewConfigListViewItem");
                item.Content = torlaNia.Properties.Resources.New; 
                item.PreviewMouseLeftButtonDown += AddHostItem_PreviewMouseLeftButtonDown;
                HostsListView.Items.Add(item);
            }
            catch (Exception ex)
            {
                log.Writeln(ex);
            }
        }

        #region events, handlers and delegates

        private void AddHostItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ChangesEnabled())
            {
                // Builds a unique default name from the NewHost resource text: if that text and
                // the text with 1 appended are both taken, the loop stops at i = 2 and appends 2.
                int i = 0;
                string name = torlaNia.Properties.Resources.NewHost;

                lwListViewItem item = new lwListViewItem();
                item.Style = (Style)FindResource("HostListViewItemStyle");
                item.Template = (ControlTemplate)FindResource("ConfigListViewItem");
                
                item.PreviewMouseLeftButtonDown += HostsItem_PreviewMouseLeftButtonDown;

                while (Hosts.FindHostbyName(name) != -1)
                {
                    // if a host with the same name exists, modify a new name...
                    i++;
                    name = torlaNia.Properties.Resources.NewHost + i.ToString();
                }
                Hostlist.Host newHost = new Hostlist.Host();
                item.Content = name;
                // Inserting at Count - 1 keeps the "new" item at the end of the list.
                HostsListView.Items.Insert(HostsListView.Items.Count - 1, item);
                item.IsSelected = true;
                item.Guid = newHost.Guid;
                newHost.Name = name;

                // The host list is changed only under a lock on Hosts, matching the other places
                // here that add or remove hosts.
                lock (Hosts)
                {
                    Hosts.Hosts.Add(newHost);
                }

                // A false result from the dialog rolls the addition back: the host and its list
                // item are removed again in the else branch.
                if (EditHost(newHost.Guid, false))
                {
                    item.Content = newHost.Name;

                    // save new hostlist with guids...
                    SaveHostsListView();


                    // The WebClient is created only after the dialog, so it uses the edited
                    // domain, port, credentials and SSL flag, and it is subscribed to the four
                    // connection events.
                    newHost.Wc = new WebClient(log, newHost.Domain, newHost.Port, newHost.Username, newHost.PasswordClear, "DesktopClient", newHost.isSSL);
                    newHost.Wc.DisconnectedEvent += _DisconnectedEvent;
                    newHost.Wc.ErrorStateEvent += _ErrorStateEvent;
                    newHost.Wc.ConnectedEvent += _ConnectedEventHandler;
                    newHost.Wc.ConnectionStateEvent += _ConnectionStateEvent;

                    // The new host is connected only when the global connect switch is on;
                    // otherwise it connects the next time that switch is used.
                    if (ConnectButton.IsOn)
                    {
                        // connect host
                        newHost.Wc.Connect();
                        UpdateCameraListView();
                        UpdateIOListView();
                    }
                }
                else
                {
                    lock (Hosts)
                    {
                        // and remove item fromt list again
                        Hosts.Hosts.RemoveAt(Hosts.FindHostbyGuid(newHost.Guid));
                        HostsListView.Items.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the host by Guid, defaults an unset port of 0 to 80, and shows the dialog. The
        /// dialog is centred over column 0 horizontally and over rows 0 and 1 vertically: with an
        /// 800-wide column and a 400-wide dialog, Left is this.Left + 200.
        /// </summary>
        private bool EditHost(string Guid, bool EditMode)
        {
            if (Hosts.Hosts[Hosts.FindHostbyGuid(Guid)].Port == 0)
                Hosts.Hosts[Hosts.FindHostbyGuid(Guid)].Port = 80;

            HostSettings hs = new HostSettings(Hosts.Hosts[Hosts.FindHostbyGuid(Guid)], EditMode);
            hs.Left = this.Left + (this.LayoutRoot.ColumnDefinitions[0].ActualWidth - hs.Width) / 2;
            hs.Top = this.Top + ((this.LayoutRoot.RowDefinitions[0].ActualHeight + this.LayoutRoot.RowDefinitions[1].ActualHeight) - hs.Height) / 2;
            // The fade storyboard is begun as controllable so that it can be removed once the
            // modal dialog has closed.
            Storyboard dialogFade = (Storyboard)Window.FindResource("DialogFadeInOut_Storyboard");
            dialogFade.Begin(Window, true);
            hs.ShowDialog();
            dialogFade.Remove(Window);
            return (bool)hs.GetValue(HostSettings.RequireReconnectProperty);
        }

        /// <summary>
        /// Clicks on the Path elements named EditPath or DeletePath inside the item template act as
        /// buttons while ChangesEnabled is true. Any other click selects the item and refreshes the
        /// camera and IO views.
        /// </summary>
        void HostsItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            lwListViewItem item = sender as lwListViewItem;
            if (e.OriginalSource is System.Windows.Shapes.Path && ChangesEnabled())
            {
                if ((e.OriginalSource as System.Windows.Shapes.Path).Name == "EditPath" && EditHost(item.Guid, true))
                {
                    Hostlist.Host host = Hosts.Hosts[Hosts.FindHostbyGuid(item.Guid)];

                    // update item
                    item.Content = host.Name;
                    SaveHostsListView();
                    ConnectedStatusBarItem.Content = null;

                    // While connected, the existing WebClient is disconnected and its handlers are
                    // detached and reattached, so each stays attached once. The edited settings
                    // are then copied into it before it reconnects.
                    if (ConnectButton.IsOn)
                    {
                        host.Wc.Disconnect();
                        host.Wc.ConnectedEvent -= _ConnectedEventHandler;
                        host.Wc.ConnectionStateEvent -= _ConnectionStateEvent;
                        host.Wc.DisconnectedEvent -= _DisconnectedEvent;
                        host.Wc.ErrorStateEvent -= _ErrorStateEvent;
                        host.Wc.ConnectedEvent += _ConnectedEventHandler;
                        host.Wc.ConnectionStateEvent += _ConnectionStateEvent;
                        host.Wc.DisconnectedEvent += _DisconnectedEvent;
                        host.Wc.ErrorStateEvent += _ErrorStateEvent;
                        host.Wc.Host = host.Domain;
                        host.Wc.Port = host.Port;
                        host.Wc.Username = host.Username;
                        host.Wc.Password = host.PasswordClear;
                        host.Wc.isSSL = host.isSSL;
                        host.Wc.Connect();
                        UpdateCameraListView();
                        
                        UpdateIOListView();
                    }
                }

                // ChangesEnabled is checked again here because the edit branch above may have
                // changed state through the dialog.
                if ((e.OriginalSource as System.Windows.Shapes.Path).Name == "DeletePath" && ChangesEnabled())
                {
                    if (MessageBox.Show(torlaNia.Properties.Resources.DeleteHost, "go1984", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The host's WebClient is disconnected before the host is removed, because
                        // it can no longer be reached through Hosts afterwards.
                        Hosts.Hosts[Hosts.FindHostbyGuid(item.Guid)].Wc.Disconnect();

                        lock (Hosts)
                        {
                            // remove host from list
                            HostsListView.Items.Remove(item);
                            // The index is looked up in Hosts by Guid, independent of the item's
                            // position in the list view.
                            Hosts.Hosts.RemoveAt(Hosts.FindHostbyGuid(item.Guid));
                            // Selection moves to index 0, which is the "new" item when no hosts
                            // remain.
                            HostsListView.SelectedIndex = 0;
                        }

                        // update remaining hosts
                        UpdateCameraListView();
                        UpdateIOListView();
                        SaveHostsListView();
                    }
                }
            }
            else
            {
                // This branch also runs for Path clicks when ChangesEnabled returns false, so
                // those clicks only select the host.
                item.IsSelected = true;
                UpdateCameraListView();
                UpdateIOListView();
            }
        }

        #endregion
    }
}
