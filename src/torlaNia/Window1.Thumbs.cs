/*
 * Reports connection errors and manages the thumbnail strip for the main window. Error events from
 * a web client are marshalled onto the UI dispatcher, where a wrong-version error disables
 * reconnection for the matching host and flags its list entry, and the status bar always shows the
 * reported state. createThumbs fills the wrap panel with thumb images until enough rows cover the
 * scroll viewer. Set_Thumbs later gives each thumb the active camera's client, quality and
 * recording day, then queues its loading on the thread pool. Clicking a thumb on a connected
 * client highlights it, moves view or recording mode into camera mode and switches to its camera.
 */
namespace torlaNia
  {
  using System;
  using System.Threading;
  using System.Windows;
  using System.Windows.Automation;
  using System.Windows.Automation.Peers;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Input;
  using System.Windows.Markup;
  using Kent.Boogaart.Windows.Controls;
  using torlaNia.Properties;
  using go1984Mobile;
  using static go1984Mobile.Recording;
  using Microsoft.Samples.KMoore.WPFSamples.Zap;
  using System.Windows.Threading;
  using LorsaLor;
  using go1984Mobile.I18N;
  
	/// <summary>Interaction logic for Window1.xaml</summary>
	public partial class Window1 : Window
		{
	    public void HandleErrorState(object sender, ErrorStateEventArgs e) 
    		{
				// A result of -1 is treated as no matching host.
				var hostIndex = this.Hosts.FindHostbyDomain((sender as WebClient).Host);
                
                if( e.ErrorState == WebClient.StateError.WrongVersion )
					{
					if(hostIndex != -1)
                        {
                        var host = this.Hosts.Hosts[hostIndex];

                        // find wrong version host and mark the button
                        foreach (var item in this.HostsListView.Items)
                            {
                            var lvi = (lwListViewItem)item;
                            if (lvi.Guid == host.Guid)
                                {
                                // Only hosts whose Guid matches an item in the list view get
                                // reconnect disabled and the error marker.
                                host.AllowReconnect = false;

                                lvi.ToolTip = Properties.Resources.WrongVersion;
                                lvi.HasError = true;
                                }
                            }
                        }
					}

                // This runs for every error state, not only a wrong version; the enum value is
                // appended by string concatenation.
                this.ConnectedStatusBarItem.Content = Properties.Resources.Connection + e.ErrorState;

                this.setButtons();
    		}

		private void ErrorStateEvent(object sender, ErrorStateEventArgs e) 
			{
			try
                {
                // Invoke blocks the raising thread until the handler finishes on the UI thread;
                // exceptions thrown there come back here and are logged.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new del_HandleErrorState(HandleErrorState), sender, e);
    			}
            catch (Exception ex)
                {
                log.WritelnError(Properties.Resources.ErrorStateEventError + ex.Message);
                }
			}

		private void createThumbs() 
			{
			bool done = false;
			var index = 0;
			// Clearing first means every call rebuilds the strip from index 0.
			this.ThumbWrapPanel.Children.Clear();

			while( !done ) 
				{
				ThumbImage currenThumb = new ThumbImage();

                currenThumb.Index = index;
                
                // Without an active camera the thumbs keep quality 100 and get no client.
                var quality = 100;
                if (this.ActiveCamera != null)
                    {
                    currenThumb.WebClient = this.ActiveCamera.Recording.WebClient;
                    quality = this.Hosts.Hosts[this.Hosts.FindHostbyDomain(this.ActiveCamera.Recording.WebClient.Host)].ThumbsQuality;
                    }

				currenThumb.Margin = new Thickness(5, 0, 5, 0);

				currenThumb.Width = ThumbWidth;
				currenThumb.Height = ThumbHeight;
        
				currenThumb.Maingrid = this.LayoutRoot;
				currenThumb.ThumbScrollViewer = this.ThumbScrollViewer;
				currenThumb.Quality = quality;
                currenThumb.MouseLeftButtonDown += this.Thumb_MouseLeftButtonDown;
				this.ThumbWrapPanel.Children.Add(currenThumb);

				index++;

				// Integer division, e.g. width 700 with thumbs 160 wide plus 5 gives 700 / 165 = 4
				// per row.
				var thumbsPerRow = (int)ThumbScrollViewer.ActualWidth / (int)(currenThumb.Width + 5);
        
                // falls ActualWidth noch auf zero steht, abbrechen.
                if( thumbsPerRow == 0 )
                    break;
                
                // Stops once at least 12 thumbs exist and the filled rows exceed the viewer height
                // minus one thumb, e.g. 4 per row, height 120, viewer 400: at index 12, 3 * 120 =
                // 360 > 280.
                if( index > 11 && ( (index / thumbsPerRow) * currenThumb.Height  > ( ThumbScrollViewer.ActualHeight  - currenThumb.Height ) ) ) 
					{
					done = true;
					}
                else
                    {
                    // Pauses for ACKCount before the next thumb is added.
                    System.Threading.Thread.Sleep(ACKCount);
                    }
				}
			}

		private void Thumb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) 
			{
			ThumbImage thumbimage = sender as ThumbImage;

		    // Clicks are ignored unless the thumb's client is connected and the connect button is
		    // on.
		    if(thumbimage.WebClient.ConnectionState != WebClient.StateConnection.Connected)
                return;

            if(!this.ConnectButton.IsOn)
                {
                return;
                }

            this.disableSaveViewButton();
            
            this.ClearThumbImageBorder();
		    
            // In recording mode the state is saved under the static ThumbImage.Timestamp before
            // the mode changes.
            if (Mode == ApplicationMode.Recording)
                this.SaveOldState(Mode, ThumbImage.Timestamp);

			thumbimage.ShowBorder = true;

		    if( Mode == ApplicationMode.View || Mode == ApplicationMode.Recording ) 
                {
				Mode = ApplicationMode.Camera;
       
				// The main window is rebuilt only when leaving view or recording mode.
				this.createMainWindow(null);
				}

		    this.SetLayout();
            // Switching uses the clicked thumb's own client, camera name and scene file.
            this.SwichToCam(thumbimage.WebClient, thumbimage.Camname, thumbimage.SceneFileName);
			}

		/// <summary>
		/// Clears the thumb image border.
		/// </summary>
	    private void ClearThumbImageBorder()
		    {
            // Any exception while clearing the recording zap panel's current page is swallowed, so
            // the main strip below is still cleared.
            if( Mode == ApplicationMode.Recording && RecordingsZapPanel.Children.Count > 0 )
                try
                    {
					var wp = RecordingsZapPanel.Children[Zap.CurrentItemIndex] as WrapPanel;

                    for (var i = 0; i < wp.Children.Count; ++i)
                       ((wp.Children[i] as ThumbImage)).ShowBorder = false;
                    }
                catch(Exception)
                    {}

            for (var i = 0; i < ThumbWrapPanel.Children.Count; ++i)
				{
				var ti = ThumbWrapPanel.Children[i] as ThumbImage;

				// Children that are not ThumbImage are skipped.
				if (ti != null)
					ti.ShowBorder = false;
				}
		    }

        /// <summary>
        /// Sets the thumbs.
        /// </summary>
        /// <param name="r">The recording day.</param>
        private void Set_Thumbs(RecordDay r) 
            {
			this.recordday = r;

            // hier wird der Startbutton richtig gesetzt.
            this.setButtons();

            // When the strip is hidden, only the record day is stored and no thumbs are loaded.
            if (ThumbScrollViewer.Visibility == Visibility.Visible)
                {
                try
                    {
                    for (var i = 0; i < ThumbWrapPanel.Children.Count; ++i)
                        {
                        var ti = ThumbWrapPanel.Children[i] as ThumbImage;

                        ti.Camname = ActiveCamera.Name;
                        ti.Quality = this.Hosts.Hosts[Hosts.FindHostbyDomain(ActiveCamera.Recording.WebClient.Host)].ThumbsQuality;

                        ti.Recordday = this.recordday;
                        ti.WebClient = this.ActiveCamera.Recording.WebClient;

                        // Each thumb loads on a pool thread with null state, so these loads run
                        // concurrently.
                        ThreadPool.QueueUserWorkItem(ti.GetThumb, null);
                        }
                    }
                catch(Exception)
                    {
                    // An exception stops the loop; thumbs queued before it still load.
                    MessageBox.Show(go1984Mobile.I18N.StringResources.ErrorOccured);
                    }
                }
			}

        private void SwichToCam(string Camname, string sceneFilename)
            {
            // This overload takes the client from GetActiveWC.
            SwichToCam(GetActiveWC(), Camname, sceneFilename);
            }
        }
    }
