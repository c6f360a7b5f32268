namespace torlaNia
{
	using System;
	using System.Data;
	using System.IO;
	using System.Linq;
	using System.Media;
	using System.Reflection;
	using System.Threading;
	using System.Timers;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using System.Windows.Threading;
	using System.Xml.Serialization;
	using torlaNia.Properties;
	using go1984Mobile;
	using Kent.Boogaart.Windows.Controls;
	using Microsoft.Samples.KMoore.WPFSamples.Zap;
	using LorsaLor;
	using Forms = System.Windows.Forms;

	#region main window class
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>
	public partial class Window1 : System.Windows.Window
	{
		#region others
		// size of thumb nail images
		private const Int32 ThumbWidth = 200;
		private const Int32 ThumbHeight = 132;

		// count of acks for image request per browser (one acknowlegde is from main window - so a total execess of n -1 causes a timeout)
		private const Int32 ACKCount = 10;

		// timeout for transmitting images when no ack is received in milliseconds according to the acktimer (max is 4**acktimer, so up to 15s communication stop may appear)
		private const Int32 ACKTimeOut = 20000;

		// client application mode
		public static ApplicationMode Mode;

		// client performance mode (low ressources for e.g. netbook)
		private Boolean isPlayerMode;

		// list of hosts
		public Hostlist Hosts;

		// canvas for link lines
		private Canvas ViewCanvas;

		// view canvas viewbox
		private readonly Viewbox ViewsViewbox = new Viewbox();

		// list of views in the server
		private Viewlist Views;

		// the menu popup
		private Popup MenuPopup = new Popup();

		// set of possible events
		private readonly System.EventHandler _ConnectedEventHandler;
		private readonly EventHandler<ConnectionStateEventArgs> _ConnectionStateEvent;
		private readonly System.EventHandler _DisconnectedEvent;
		private readonly EventHandler<ErrorStateEventArgs> _ErrorStateEvent;

		// the controls for recording
		private WrapPanel RecordingFirstPage;

		// the selected date is day...
		private DateTime RecDay = DateTime.Now;

		// splash window
		private readonly splash sp = new splash();

		// application data path
		readonly string AppDataPath;

		// needed sound
		readonly SoundPlayer player;
		/// <summary>
		/// Starts false, so no alarm switching is allowed before the first AlarmAllowedTimer tick.
		/// </summary>
		Boolean AlarmAllowed;

		private Boolean bNeedWindowInit = true;

		// data logging
		readonly Log log;

		// current selected camera
		private Camera ActiveCamera;
		Recording.RecordDay recordday;

		/// <summary>
		/// The single camera control of the main window, created once in the constructor.
		/// </summary>
		private readonly LWCamControl Cam;

		// path for desktop app
		readonly string ExePath;

		// "Back to" state
		readonly LastAvtiveMode goBackTo;

		// currently recorded scene played on which position
		private Int32 RecordingPage;

		private readonly System.Windows.Threading.DispatcherTimer ReloadTimer;
		private readonly System.Windows.Threading.DispatcherTimer AlarmAllowedTimer;
		private System.Windows.Threading.DispatcherTimer Device3dTimer;
		private readonly System.Windows.Threading.DispatcherTimer SwitchToViewTimer;
		private readonly System.Windows.Threading.DispatcherTimer IOUpdateTimer;
		private readonly System.Windows.Threading.DispatcherTimer ShowDateTimeTimer;
		/// <summary>
		/// Both 3D mouse fields stay null when creating or connecting the device throws, and being
		/// readonly they can never be set later.
		/// </summary>
		private readonly TDxDeviceWrapper Device3d;
		private readonly I3DxSensor Device3dSensor;

		private Popup AddViewMenuPopup;

		/// <summary>
		/// Assigned at the very end of the constructor. DispatcherTimer ticks run on this window's
		/// dispatcher, so the IO timer enabled above cannot tick before this field is set.
		/// </summary>
		readonly System.Windows.Controls.ControlTemplate IOControlTemplate;

		readonly System.Windows.Input.Cursor MouseCtrl;

		private System.Windows.Media.Stretch imageSize;
		/// <summary>
		/// Stretch.None shows images at their native pixel size. This is the "full image" start
		/// value set in the constructor.
		/// </summary>
		public System.Windows.Media.Stretch ImageSize
		{
			get
			{
				return this.imageSize;
			}
			set
			{
				this.imageSize = value;
			}
		}
		#endregion

		// constructor
		public Window1()
		{
			// This must run first, because the named XAML elements used below (HostsListView,
			// LayoutRoot, buttons) are null until it does.
			InitializeComponent();

			// free memory
			GC.Collect(2, GCCollectionMode.Forced);

			// Trap all unhandled exceptions
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// window should be maximized
			WindowState = WindowState.Maximized;

			// set data path
			AppDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + Log.V8("\\_,[XUQ\\", 2);

			// start logging behavior
			log = new Log(1000);
			log.NewEntry += log_NewEntry;

			// create subdir in appdata folder if needed
			if (!Directory.Exists(AppDataPath))
			{
				// needed
				try
				{
					Directory.CreateDirectory(AppDataPath);
				}
				catch (Exception)
				{
					// Failure is only reported and construction continues. The later hosts file
					// write under this path then fails and is caught in SaveHostsListView.
					MessageBox.Show("Unable to create directory " + AppDataPath);
				}
			}

			// provide the exe-file path
			this.ExePath = Assembly.GetExecutingAssembly().Location;
			// If the searched text is absent, LastIndexOf returns -1 and Substring throws
			// ArgumentOutOfRangeException, ending construction.
			this.ExePath = this.ExePath.Substring(0, this.ExePath.LastIndexOf(Log.V8("Y^Qh5`gXY!", 0))) + Log.V8("0depie<", 0);
			this.MouseCtrl = new System.Windows.Input.Cursor(this.ExePath + Log.V8("E[QQ", 7));

			// open a splash windows when program starts
			this.sp.Show();
			Storyboard splashStoryboard = (Storyboard)this.sp.FindResource(Log.V8("<hW^[HUSLSM", 13));
			// Completed is subscribed before Begin, so the fade cannot finish unobserved. The main
			// window is shown from that handler.
			splashStoryboard.Completed += new EventHandler(this.SplashFadeIn_Completed);
			splashStoryboard.Begin(this.sp);

			this.goBackTo = new LastAvtiveMode();

			// set all event callbacks
			this._ConnectedEventHandler = this.ConnectedEvent;
			this._ConnectionStateEvent = this.ConnectionStateEvent;
			this._DisconnectedEvent = DisconnectedEvent;
			this._ErrorStateEvent = this.ErrorStateEvent;

			// Load hosts from xml file
			HostsListView.Items.Clear();
			LoadHostsListView();

			// select 1st item from hostlist
			HostsListView.SelectedIndex = 0;

			// initial is 'full image'
			ImageSize = Stretch.None;

			// restore last saved mode state
			MotionButton.IsOn = Settings.Default.MotionMode;

			// call to init main window setting
			SetMotionMode();

			// now restore rows and columns sizes of main grid
			if (Settings.Default.Col1Width > 0)
			{
				// Saved sizes are reapplied as star weights. A value of 0 or less means nothing
				// was saved, so the XAML default stays.
				LayoutRoot.ColumnDefinitions[0].Width = new GridLength(Settings.Default.Col1Width, GridUnitType.Star);
			}
			if (Settings.Default.Col2Width > 0)
			{
				LayoutRoot.ColumnDefinitions[1].Width = new GridLength(Settings.Default.Col2Width, GridUnitType.Star);
			}
			if (Settings.Default.Row1Height > 0)
			{
				LayoutRoot.RowDefinitions[0].Height = new GridLength(Settings.Default.Row1Height, GridUnitType.Star);
			}
			if (Settings.Default.Row2Height > 0)
			{
				LayoutRoot.RowDefinitions[1].Height = new GridLength(Settings.Default.Row2Height, GridUnitType.Star);
			}
			if (Settings.Default.Row3Height > 0)
			{
				LayoutRoot.RowDefinitions[2].Height = new GridLength(Settings.Default.Row3Height, GridUnitType.Star);
			}
			if (Settings.Default.Row4Height > 0)
			{
				// Any positive saved value gives this row a fixed 20 pixels. The stored number
				// itself is not used.
				LayoutRoot.RowDefinitions[3].Height = new GridLength(20, GridUnitType.Pixel);
			}

			// init main window camera control
			var AddCam = new LWCamControl();
			AddCam.VerticalAlignment = VerticalAlignment.Center;
			AddCam.HorizontalAlignment = HorizontalAlignment.Center;
			AddCam.Margin = new Thickness(5.0);
			// Hidden still reserves layout space, unlike Collapsed.
			AddCam.Visibility = Visibility.Hidden;

			// apply gate switch state
			AddCam.RecordingControl.AutoPlayNextSceneButton.IsOn = Settings.Default.AutoPlayNextScene;

			// add it to grid
			this.Cam = AddCam;
			Grid.SetRow(this.Cam, 0);
			Grid.SetColumn(this.Cam, 0);
			// The camera control sits in row 0 and spans both columns.
			Grid.SetColumnSpan(this.Cam, 2);

			this.LayoutRoot.Children.Add(this.Cam);
			this.ViewCanvas = new Canvas();

			// Use the PTZ joystik to move the camera
			PanTiltlwJoystik.Move += new lwJoystik.MoveEventHandler(this.PanTiltlwJoystik_Move);

			// create main window's magic...
			this.createMainWindow(null);

			// recording control
			RecordingFirstPage = new WrapPanel();
			RecordingFirstPage.Margin = new Thickness(5, 0, 5, 0);

			// set button states
			this.setButtons();

			// if auto start is set, connect all hosts
			if (Settings.Default.Autostart == true)
			{
				// set connect button's visual state and fire up connection
				ConnectButton.IsOn = true;
				Connect();
			}

			// create reload timer for refreshing the recording data
			this.ReloadTimer = new DispatcherTimer();
			// The interval is in seconds from settings. This timer is created but not enabled
			// here.
			this.ReloadTimer.Interval = new TimeSpan(0, 0, Settings.Default.ReloadTimer);
			this.ReloadTimer.Tick += new System.EventHandler(this.ReloadTimer_Tick);

			// start alarm allowed timer - it allows the alarm to switch to cameras with a detected motion
			AlarmAllowedTimer = new DispatcherTimer();
			// Every tick sets AlarmAllowed back to true, so alarm switching is allowed again at
			// most once per interval (in seconds). The timer keeps running.
			AlarmAllowedTimer.Interval = new TimeSpan(0, 0, Settings.Default.AlarmAllowedTimer);
			AlarmAllowedTimer.Tick += new System.EventHandler(AlarmAllowedTimer_Tick);
			AlarmAllowedTimer.IsEnabled = true;

			// create timer for switching to next view (if active)
			this.SwitchToViewTimer = new DispatcherTimer();
			this.SwitchToViewTimer.Tick += new System.EventHandler(SwitchToViewTimer_Tick);

			// start io list update timer
			this.IOUpdateTimer = new DispatcherTimer();
			// The IO list is polled every 5 s, but only while the active client's host is in the
			// list and connected. The list view is redrawn on every tick.
			this.IOUpdateTimer.Interval = new TimeSpan(0, 0, 5);
			this.IOUpdateTimer.Tick += new System.EventHandler(this.IOUpdateTimer_Tick);
			this.IOUpdateTimer.IsEnabled = true;

			// start update of date-time 
			this.ShowDateTimeTimer = new DispatcherTimer();
			// The clock refreshes once a second, using the current culture's short date and long
			// time formats.
			this.ShowDateTimeTimer.Interval = new TimeSpan(0, 0, 1);
			this.ShowDateTimeTimer.Tick += new System.EventHandler(this.ShowDateTimeTimer_Tick);
			this.ShowDateTimeTimer.IsEnabled = true;

			// set topmost window
			this.Topmost = Settings.Default.StayOnTop;

			// needed sound
			player = new SoundPlayer();

			// Try to open 3d mouse
			try
			{
				this.Device3d = new TDxDeviceWrapper();
				this.Device3dSensor = this.Device3d.Sensor;
				this.Device3d.Connect();

				// Only reached if Connect did not throw, so a device that fails to connect never
				// gets a handler attached.
				this.Device3dSensor.SensorInput += new TDxSensorInputEvent(Device3dSensor_SensorInput);
			}
			catch (Exception ex)
			{
				// A missing or failing 3D mouse is not an error. It is only logged at info level
				// and startup continues.
				log.Writeln(Log.LogLevel.logInfo, "3D mouse: " + ex.Message);
			}

			// restore autoswitch view state
			SwitchViewsButton.IsOn = Settings.Default.AutoSwitchViews;

			// compile IO control template - this is to be more flexible with ctrl appearance
			IOControlTemplate = ((System.Windows.Controls.ControlTemplate)(this.FindResource(Log.V8("T_QQ[XLV_b_SbW]^Xf", 7))));
		}

		// event handler for current wall time
		private void ShowDateTimeTimer_Tick(System.Object sender, System.EventArgs e)
		{
			DateStatusBarItem.Content = DateTime.Now.ToShortDateString() + " - " + DateTime.Now.ToLongTimeString();
		}

		// event handler for updateing iolist
		private void IOUpdateTimer_Tick(System.Object sender, System.EventArgs e)
		{
			// has client connection?
			if (GetActiveWC() != null)
			{
				// if our host is in host list,
				if (this.Hosts.FindHostbyDomain(GetActiveWC().Host) > -1)
					// ... and it is connected as well
					if (GetActiveWC().ConnectionState == go1984Mobile.WebClient.StateConnection.Connected)
						// get the io list
						this.Hosts.Hosts[this.Hosts.FindHostbyDomain(GetActiveWC().Host)].Wc.GetIOList();
			}

			// draw the io list
			UpdateIOListView();
		}

		// event handler for animation completed - for splash screen disappearing
		private void SplashFadeIn_Completed(System.Object sender, System.EventArgs e)
		{
			sp.Close();

			// show the main window
			Application.Current.Windows[0].Show();
		}

		// event handler for switchview - if switch to next view in list is wanted
		private void SwitchToViewTimer_Tick(object sender, EventArgs e)
		{
			int retry = 0;
			int act_view = 0;
			int found_view = -1;
			int next_view;

			// only if view mode is active
			if (Mode != ApplicationMode.View) { return; }

			// get current view
			act_view = ViewsListView.SelectedIndex;
			next_view = act_view;

			#region find next view
			// The search walks forward from the selected view, wrapping to index 0 once the index
			// reaches Count - 1. Each wrap counts as a retry, and two wraps without a view whose
			// Timer is nonzero end the tick, so the loop cannot spin forever.
			while (found_view == -1)
			{
				// increment view
				next_view++;

				// if no more views, switch to 1st in list
				if (next_view >= ViewsListView.Items.Count - 1)
				{
					next_view = 0;
					retry++;
				}

				// skip views without timer value
				if (this.Views.Views[next_view].Timer != 0)
				{
					// found a view
					found_view = next_view;

					#region switch to new view, if found
					// The view is rebuilt only when the found view differs from the current one.
					// If the current view is the only one with a timer, only the interval is
					// re-armed. Timer is in seconds, so a value of 30 switches again after 30 s.
					if (found_view != act_view)
					{
						// create the main window
						this.createMainWindow(this.Views.Views[found_view].Name);

						// mark the current view
						((ListViewItem)ViewsListView.Items[found_view]).IsSelected = true;
					}
					#endregion

					// set timer for next switching
					this.SwitchToViewTimer.Interval = new TimeSpan(0, 0, this.Views.Views[next_view].Timer);
				}

				// after two retries there is no more view activity
				if (retry >= 2)
				{
					return;
				}
			}
			#endregion
		}

		#region 3D control handling
		public static void Device3dSensor_SensorInput()
		{
			// Define a sensor object.
			I3DxSensor sensor;

			// Define a device object.
			TDxDeviceWrapper device = new TDxDeviceWrapper();

			// Get a reference to a sensor object so we can query it for data.
			sensor = device.Sensor;

			double value;

			// We read x,z for translation and rotation along y axis
			if (Math.Abs(sensor.Translation.X) > 5)
			{
				value = sensor.Translation.X;
			}

			if (Math.Abs(sensor.Translation.Z) > 5)
			{
				value = sensor.Translation.Z;
			}

			value = sensor.Rotation.Y;
			value = sensor.Rotation.Y;
		}
		#endregion

		// count for cameralist entries
		private void ChecklwCamControl()
		{
			int cnt = 0;

			cnt++;

			new LWCamControl();

			Console.WriteLine(cnt.ToString());
		}

		// unhandled exception captured here - display a message box
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Showing this box does not stop the runtime from terminating the process after the
			// event.
			MessageBox.Show(Log.V8("AXQ\\gVWXQV\\S", 4)

				// generate "crash" analyzis
				 + ((e.ExceptionObject as Exception).ToString()) + (e.ExceptionObject as Exception).Message);
		}

		// event handler for alarmallowed timer
		private void AlarmAllowedTimer_Tick(object sender, EventArgs e)
		{

			// alarm is allowed
			AlarmAllowed = true;
		}

		// event handler for reload timer
		private void ReloadTimer_Tick(object sender, EventArgs e)
		{
			// true if a camera is currently displayed
			if (ActiveCamera != null)
			{
				// view camera mode and already connected to a host?
				if ((Mode == ApplicationMode.Camera | Mode == ApplicationMode.View) &
					ConnectButton.IsOn == true)
					// and recording mode is active?
					if (ActiveCamera.Recording.WebClient.ConnectionState == go1984Mobile.WebClient.StateConnection.Connected)
						// refresh the calendar - it may be, that a recording or a recording day is missing
						ActiveCamera.Recording.RefreshDayList();
			}
		}

		// save host list to xml file
		private void SaveHostsListView()
		{
			try
			{
				// save hosts via xml
				var serializer = new XmlSerializer(typeof(Hostlist));
				// StreamWriter creates the file or overwrites an existing one, so each save
				// replaces the whole host list.
				using (var writer =
					new StreamWriter(
						this.AppDataPath + Log.V8("t_[WKJ_VXLTU]U", 30)))
				{
					serializer.Serialize(writer, this.Hosts);
					writer.Close();
				}
			}
			catch (Exception)
			{
				// Any serialization or IO failure is only reported to the user and is never
				// rethrown.
				MessageBox.Show(torlaNia.Properties.Resources.HostSaveError, "Error");
			}
		}
	}
	#endregion
}
