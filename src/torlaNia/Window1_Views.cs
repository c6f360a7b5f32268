/*
 * Loads the saved views from an XML file in the application data folder into Views and shows them
 * in ViewsListView, followed by a trailing item for creating a new view. Picking a layout from the
 * add-view popup creates a uniquely named view and fills ViewCanvas with one camera tile per
 * layout cell, using the active web client's cameras. Moving a view item's interval slider updates
 * that view's Timer. Views, ViewsListView, ViewCanvas and GetActiveWC() are shared across these
 * methods. The "new view" item must stay last, because new views are inserted just before it and
 * changes are persisted through SaveViews.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using go1984Mobile;
using torlaNia.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace torlaNia
{
    public partial class Window1
    {
        /// <summary>
        /// Builds the list in three stages. Failed deserialization is logged and replaced by an
        /// empty Viewlist. The finally block then fills the list either way. If the finally block
        /// or the inner catch throws, the outer catch shows an error and overwrites the config file
        /// with an empty Viewlist.
        /// </summary>
        private void UpdateViewsListView()
        {
            try
            {
                try
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(Viewlist));
                    using (TextReader myReader = new StreamReader(AppDataPath + "\\" + Properties.Resources.ViewConfig))
                    {
                        Views = (Viewlist)mySerializer.Deserialize(myReader);
                        myReader.Close();
                    }
                }
                catch (Exception ex) {
                    Debug.Output("[Window1.UpdateViewsListView]Error loading Viewlist: " + ex.ToString(), Debug.debugLevel.ERROR);
                    // An empty list keeps the finally block working, so the "new view" item is
                    // still added.
                    Views = new Viewlist();
                }
                finally
                {
                    // Sort Views by name
                    Views.Views.Sort(new Viewlist.View.DescendingComparer());
                    // Let's check if our urls point at the right location. Perhaps our program has been moved
                    //  or the data is exchanged with the mobile device which has a different path
                    for (int v = 0; v < Views.Views.Count; v++)
                    {
                        if (Views.Views[v].Bg_image.Contains("file://///"))
                            Views.Views[v].Bg_image = ExePath + "/" + Properties.Resources.Backgrounds;

                        // Create new ListViewItem to present a view
                        lwListViewItem ViewItem = new lwListViewItem();
                        // Content holds the view name, and ViewItem_IntervalChanged later looks
                        // the view up by that name with FindView.
                        ViewItem.Rename += new RoutedEventHandler(ViewItem_Rename);
                        ViewItem.Style = (System.Windows.Style)FindResource("ActionButtonStyle");
                        ViewItem.Template = (System.Windows.Controls.ControlTemplate)FindResource("ViewListViewItemTemplate");
                        ViewItem.Content = Views.Views[v].Name;
                        // The view's stored Timer value is handed to the item as its AutoUpdate
                        // setting.
                        ViewItem.AutoUpdate = Views.Views[v].Timer;
                        ViewItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ViewItem_PreviewMouseLeftButtonDown);
                        ViewItem.IntervalChanged += new RoutedEventHandler(ViewItem_IntervalChanged);
                        ViewsListView.Items.Add(ViewItem);
                    }
                    // Add the "New View" item for the last
                    lwListViewItem AddNewPopupItem = new lwListViewItem();
                    // This item uses a different template and click handler. Being added after
                    // every view item, it ends up last, which the insert position in
                    // MenuPopupListBoxItem_Selected depends on.
                    AddNewPopupItem.Style = (System.Windows.Style)FindResource("ActionButtonStyle");
                    AddNewPopupItem.Template = (System.Windows.Controls.ControlTemplate)FindResource("NewViewItemTemplate");
                    AddNewPopupItem.Content = Properties.Resources.New;
                    AddNewPopupItem.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(AddViewItem_PreviewMouseLeftButtonDown);
                    ViewsListView.Items.Add(AddNewPopupItem);
                }
            }
            catch (Exception)
            {
                // Views is reset to empty and written back, so whatever was in the config file is
                // replaced.
                MessageBox.Show(Properties.Resources.ViewReadError);
                try
                {
                    Views = new Viewlist();
                    XmlSerializer mySerializer = new XmlSerializer(typeof(Viewlist));
                    using (TextWriter myWriter = new StreamWriter(AppDataPath + "\\" + Properties.Resources.ViewConfig))
                    {
                        mySerializer.Serialize(myWriter, Views);
                        myWriter.Close();
                    }
                }
                catch (Exception)
                {
                    // If that write fails too, only a message is shown and Views stays empty in
                    // memory.
                    MessageBox.Show(Properties.Resources.ViewSaveError, "Error");
                }
            }
        }

        /// <summary>
        /// Handles a change on a view item's slider. The sender must be the lwListViewItem and
        /// e.OriginalSource the lwSlider. setButtons runs on every path, including the early
        /// return.
        /// </summary>
        private void ViewItem_IntervalChanged(object sender, RoutedEventArgs e)
        {
            lwListViewItem lwlvi = sender as lwListViewItem;
            if (lwlvi == null)
            {
                // sanity check!
                e.Handled = true;
                setButtons();
                return;
            }

            lwSlider TimerSlider = e.OriginalSource as lwSlider;
            // FindView maps the item's Content, which is the view name, to an index in
            // Views.Views.
            Viewlist.View view = Views.Views[Views.FindView(lwlvi.Content as string)];
            // The slider value is truncated to int before comparing, so 7.8 counts as 7 and
            // nothing is saved if Timer is already 7.
            if (view.Timer != (int)TimerSlider.Value)
            {
                view.Timer = (int)TimerSlider.Value;
                SaveViews();
            }
            int newValue = (int)TimerSlider.Value;
            // A value of 0 leaves the timer interval untouched.
            if (newValue > 0)
            {
                // A running SwitchToViewTimer keeps its current interval. Only a stopped one gets
                // the new value in seconds.
                if (!SwitchToViewTimer.IsEnabled)
                {
                    SwitchToViewTimer.Interval = new TimeSpan(0, 0, (int)TimerSlider.Value);
                }
            }
            setButtons();
        }

        /// <summary>
        /// Creates a new view from the layout item picked in the popup. Nothing is created when the
        /// active web client has no cameras, though the popup is closed first either way. The steps
        /// are: pick a unique name, add the view to Views, stop the current stream, insert and
        /// select the list item, switch to View mode, place the tiles, then save.
        /// </summary>
        private void MenuPopupListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            AddViewMenuPopup.IsOpen = false;

            if (GetActiveWC().CameraList.Count <= 0)
                return;

            // i starts at 0, so the first retry is "View 1". If "View" and "View 1" both exist,
            // the loop settles on "View 2".
            int i = 0;
            string newname = "View";
            lwListViewItem item = new lwListViewItem();
            item.Style = (System.Windows.Style)FindResource("ActionButtonStyle");
            item.Template = (System.Windows.Controls.ControlTemplate)FindResource("ViewListViewItemTemplate");
            item.Rename += new RoutedEventHandler(ViewItem_Rename);
            item.IntervalChanged += new RoutedEventHandler(ViewItem_IntervalChanged);
            item.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ViewItem_PreviewMouseLeftButtonDown);
            while (ViewNameExists(newname))
            {
                // this will make sure we don't have double names even if u delete some views
                i++;
                newname = "View " + i.ToString();
            }
            item.Content = newname;

            Viewlist.View view = new Viewlist.View();
            view.Name = item.Content as string;
            Views.Views.Add(view);

            // stop streams
            if (Cam.Mjpeg != null)
            {
                // The running stream is told to shut down and the reference is dropped, so the new
                // view's tiles start from a fresh state.
                Cam.Mjpeg.ShutDown = true;
                Cam.Mjpeg = null;
            }

            // Inserting at Count - 1 places the item just before the "new view" item. After the
            // insert, that same item sits at Count - 2, which is the index selected next.
            ViewsListView.Items.Insert(ViewsListView.Items.Count - 1, item);

            // and select it
            (ViewsListView.Items[ViewsListView.Items.Count - 2] as ListViewItem).IsSelected = true;
            Mode = ApplicationMode.View;
            createMainWindow(newname);

            // Each tiles row is {x, y, dx, dy} as fractions of the canvas.
            double[,] tiles = null;
            // Any content other than "2" to "7" leaves tiles null. The view is then saved without
            // any cameras.
            string layout = (sender as System.Windows.Controls.ListBoxItem).Content as string;
            switch (layout)
            {
                case "2": // 4 Display 
                    tiles = new double[,]{
                {0, 0, 0.5, 0.5},               // {x, y, dx, dy}
                {0.5, 0, 0.5, 0.5},     
                {0, 0.5, 0.5, 0.5},     
                {0.5, 0.5, 0.5, 0.5}}; 
                    break;
                // One 2/3 by 2/3 tile fills the top left, and five 1/3 tiles wrap around its right
                // and bottom edges.
                case "3": // 5+1 Display        
                    tiles = new double[,]{
                {0, 0, 0.6666, 0.6666},               // {x, y, dx, dy}
                {0.6666, 0, 0.3333, 0.3333},     
                {0.6666, 0.3333, 0.3333, 0.3333},     
                {0, 0.6666, 0.3333, 0.3333},     
                {0.3333, 0.6666, 0.3333, 0.3333},     
                {0.6666, 0.6666, 0.3333, 0.3333}};     
                    break;
                // Layouts "4", "5" and "6" are even 3x3, 4x4 and 5x5 grids with steps of 0.3333,
                // 0.25 and 0.2.
                case "4": // 9 Display
                    tiles = new double[,]{
                {0, 0, 0.3333, 0.3333},               // {x, y, dx, dy}
                {0.3333, 0, 0.3333, 0.3333},    
                {0.6666, 0, 0.3333, 0.3333},    
                {0, 0.3333, 0.3333, 0.3333},    
                {0.3333, 0.3333, 0.3333, 0.3333},    
                {0.6666, 0.3333, 0.3333, 0.3333},    
                {0, 0.6666, 0.3333, 0.3333},    
                {0.3333, 0.6666, 0.3333, 0.3333},    
                {0.6666, 0.6666, 0.3333, 0.3333}}; 
                    break;
                case "5": // 16 Display
                    tiles = new double[,]{ 
                {0, 0, 0.25, 0.25},               // {x, y, dx, dy}
                {0.25, 0, 0.25, 0.25},    
                {0.5, 0, 0.25, 0.25},    
                {0.75, 0, 0.25, 0.25},
                {0, 0.25, 0.25, 0.25},               
                {0.25, 0.25, 0.25, 0.25},    
                {0.5, 0.25, 0.25, 0.25},    
                {0.75, 0.25, 0.25, 0.25},
                {0, 0.5, 0.25, 0.25},               
                {0.25, 0.5, 0.25, 0.25},    
                {0.5, 0.5, 0.25, 0.25},    
                {0.75, 0.5, 0.25, 0.25},
                {0, 0.75, 0.25, 0.25},               
                {0.25, 0.75, 0.25, 0.25},    
                {0.5, 0.75, 0.25, 0.25},    
                {0.75, 0.75, 0.25, 0.25}}; 
                    break;
                case "6": // 25 Display
                    tiles = new double[,]{ 
                {0, 0, 0.2, 0.2},               // {x, y, dx, dy}
                {0.2, 0, 0.2, 0.2},    
                {0.4, 0, 0.2, 0.2},    
                {0.6, 0, 0.2, 0.2},    
                {0.8, 0, 0.2, 0.2},
                {0, 0.2, 0.2, 0.2},               
                {0.2, 0.2, 0.2, 0.2},    
                {0.4, 0.2, 0.2, 0.2},    
                {0.6, 0.2, 0.2, 0.2},    
                {0.8, 0.2, 0.2, 0.2},
                {0, 0.4, 0.2, 0.2},               
                {0.2, 0.4, 0.2, 0.2},    
                {0.4, 0.4, 0.2, 0.2},    
                {0.6, 0.4, 0.2, 0.2},    
                {0.8, 0.4, 0.2, 0.2},
                {0, 0.6, 0.2, 0.2},               
                {0.2, 0.6, 0.2, 0.2},    
                {0.4, 0.6, 0.2, 0.2},    
                {0.6, 0.6, 0.2, 0.2},    
                {0.8, 0.6, 0.2, 0.2},
                {0, 0.8, 0.2, 0.2},               
                {0.2, 0.8, 0.2, 0.2},    
                {0.4, 0.8, 0.2, 0.2},    
                {0.6, 0.8, 0.2, 0.2},    
                {0.8, 0.8, 0.2, 0.2}}; 
                    break;
                // The centre tile is 0.5 by 0.5 at (0.25, 0.25) and takes the place of four
                // quarter tiles, leaving 12 small tiles around it.
                case "7": // 12+1 Display
                    tiles = new double[,]{ 
                {0, 0, 0.25, 0.25},               // {x, y, dx, dy}
                {0.25, 0, 0.25, 0.25},    
                {0.5, 0, 0.25, 0.25},    
                {0.75, 0, 0.25, 0.25},
                {0, 0.25, 0.25, 0.25},               
                {0.25, 0.25, 0.5, 0.5},    
                {0.75, 0.25, 0.25, 0.25},
                {0, 0.5, 0.25, 0.25},               
                {0.75, 0.5, 0.25, 0.25},
                {0, 0.75, 0.25, 0.25},               
                {0.25, 0.75, 0.25, 0.25},    
                {0.5, 0.75, 0.25, 0.25},    
                {0.75, 0.75, 0.25, 0.25}}; 
                    break;
            }
            // The canvas is reduced by 10 in each direction. For a 810 by 610 canvas with layout
            // "2", the row {0.5, 0, 0.5, 0.5} gives a 400 by 300 tile at x 400, y 0.
            double width = ViewCanvas.ActualWidth - 10;
            double height = ViewCanvas.ActualHeight - 10;
            if (tiles != null)
            {
                // Each row holds four values, so Length / 4 is the row count: 16 elements in
                // layout "2" give 4 tiles. The tile index n is passed as the camera number.
                for (int n = 0; n < tiles.Length / 4; n++)
                {
                    // Add Cameras to View
                    AddCameraToView(width * tiles[n, 2], height * tiles[n, 3], width * tiles[n, 0], height * tiles[n, 1], n);
                }
            }
            // The view is saved once all tiles are placed. The save button is then disabled and
            // the state recorded under the new name.
            SaveViews();
            // save buttons
            SaveViewButton.IsEnabled = false;
            SaveOldState(ApplicationMode.View, newname);
        }

        /// <summary>
        /// Creates one LWCamControl at the given position and size on ViewCanvas, bound to the
        /// active web client. When that client has cameras, the tile gets an MJpeg stream for
        /// camera nr, whose width is the tile width truncated to int.
        /// </summary>
        private void AddCameraToView(double width, double height, double x, double y, int nr)
        {
            LWCamControl tile = new LWCamControl();
            // Live quality comes from the host entry whose domain matches the active client's
            // Host. This lookup runs before the camera count is checked.
            int liveQuality = (Hosts.Hosts[Hosts.FindHostbyDomain(GetActiveWC().Host)]).LiveQuality;
            tile.Width = width;
            tile.Height = height;
            tile.Left = x;
            tile.Top = y;
            tile.Is3DImage = false;
            tile.wc = GetActiveWC();
            tile.Visibility = Visibility.Visible;
            
            // start stream for camera
            if (GetActiveWC().CameraList.Count > 0)
            {
                // nr wraps around the camera list: with 3 cameras, tile 4 shows camera index 1, so
                // layouts with more tiles than cameras repeat cameras.
                nr %= GetActiveWC().CameraList.Count;
                MJpeg newStream;
                // Exactly 100 selects the TransmitterPaused resource, while any other quality
                // selects TransmitterCompatibleQuality. All other arguments are the same.
                if (liveQuality == 100)
                {
                    newStream = new MJpeg(GetActiveWC(), GetActiveWC().CameraList[nr],
                        (int)tile.Width, 0, liveQuality, Properties.Resources.TransmitterPaused, 0, false, ACKCount, ACKTimeOut, 100);

                }
                else
                {
                    newStream = new MJpeg(GetActiveWC(), GetActiveWC().CameraList[nr],
                        (int)tile.Width, 0, liveQuality, Properties.Resources.TransmitterCompatibleQuality, 0, false, ACKCount, ACKTimeOut, 100);
                
                }
                tile.Mjpeg = newStream;
            }

            tile.Animate = false;
            // Marking the tile modified and wiring its delete, click, image, error and layout
            // events before adding it to the canvas lets it report back to this window.
            tile.IsModified = true;
            tile.Hosts = this.Hosts;
            tile.Delete += new LWCamControl.DeleteEventHandler(Delete_Cam);
            tile.Click += new LWCamControl.ClickEventHandler(View_Click);
            tile.NewImage += new LWCamControl.NewImageEventHandler(Cam_NewImage);
            tile.CameraError += new LWCamControl.CameraErrorEventHandler(Cam_CameraError);
            tile.LayoutChanged += new LWCamControl.LayoutChangedEventHandler(View_LayoutChanged);
            ViewCanvas.Children.Add(tile);
        }
    }

}
