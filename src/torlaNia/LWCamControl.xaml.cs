/*
 * Shows one camera's MJPEG stream inside a frame that can be moved and resized, with selectable
 * borders, a recording indicator and storyboard animations. Assigning Mjpeg detaches the previous
 * stream from the WebClient and its events, then registers and subscribes the new one, so wc must
 * be set before a non-null Mjpeg is assigned. Stream notifications are moved onto the control's
 * dispatcher: new images synchronously into DrawImage, alive states asynchronously into
 * AliveEvent. Layout setters write straight through to the Resizer and Cam2DImage elements.
 * IsModified raises LayoutChanged when its value changes, and an Error or Inactive stream raises
 * CameraError while the Error latch is still false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Shapes;
using Kent.Boogaart.Windows.Controls;
using torlaNia.Properties;
using go1984Mobile;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for LWCamControl.xaml
    /// </summary>
    public partial class LWCamControl : UserControl, IDisposable
    {
        private const int DebugCount = 0;

        public bool isExportingAVI { get; set; }

        private readonly ImageBrush CacheBrush;
        private readonly TranslateTransform CamBrushTranslateTransform;
        private WriteableBitmap _writeableBitmap;
        private byte[] JpegBytes;
        private DateTime JpegBytesTimeStamp;
        private double scaleX = 0;
        private double scaleY = 0;
        private double CamposLeft = 0;
        private double CamposTop = 0;
        /// <summary>
        /// Set once the red border storyboard has been begun, so turning the red border off calls
        /// Stop only after a Begin has happened.
        /// </summary>
        private bool RedBorderApplied;

        public bool MouseIsOver = false;
        private Point oldMousePosition;

        private readonly Storyboard RecStoryBoard;

        private readonly Storyboard RedBorderStoryBoard;
        private readonly Storyboard FadeOutStoryBoard;
        private readonly Storyboard DimmStoryboard;

        private readonly Popup CamPopup = new Popup();

        private bool _animate;

        /// <summary>
        /// Reset to 0 whenever a new Mjpeg is assigned, and IsFirstImage reports whether it is
        /// still 0.
        /// </summary>
        private long ImageCount;

        private string NextSceneFile;
        private string PreviousSceneFile;

        private Point AereaStartCoord = new Point();
        private Point AereaEndCoord = new Point();

        private readonly System.Windows.Shapes.Rectangle rec;

        private Duration locktime;
        /// <summary>
        /// Latch that AliveEvent sets after raising CameraError, so later Error or Inactive
        /// notifications do not raise the event again.
        /// </summary>
        private bool Error = false;
        private byte[] bitmapBytes;
        private Wpf_Ijl.Scene scene;
        private DispatcherTimer NextJpegTimer;
        public bool IsMainCamera { get; set; }

        private bool _showRedBorder;
        private bool _showBorder;
        private bool _isModified;
        private double _width;
        private double _height;
        private Stretch _stretchmode;
        private double _left;
        private double _top;
        private bool _is3DImage;
        private bool _isRec;
        private Hostlist _hosts;
        private string _sceneFile;
        private WebClient _wc;
        private MJpeg _mjpeg;

        public bool ShowRedBorder
        {
            get
            {
                return _showRedBorder;
            }
            set
            {
                _showRedBorder = value;
                // On shows an opaque red border 3 pixels wide and begins the storyboard as
                // controllable (second argument true), which lets the else branch stop it through
                // Stop(this).
                if (_showRedBorder == true)
                {
                    RedBorder.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                    RedBorder.BorderThickness = new Thickness(3);
                    RedBorderStoryBoard.Begin(this, true);
                    RedBorderApplied = true;
                }
                else
                {
                    if (RedBorderApplied)
                    {
                        RedBorderStoryBoard.Stop(this);
                    }
                    // Off uses a fully transparent brush rather than removing the border, and sets
                    // the thickness back to 1 pixel.
                    RedBorder.BorderBrush = new SolidColorBrush(Color.FromArgb(0,0,0,0));
                    RedBorder.BorderThickness = new Thickness(1);
                }
            }
        }
        public bool ShowBorder
        {
            get
            {
                return _showBorder;
            }
            set
            {
                _showBorder = value;
                // The selected state draws an opaque yellow border 2 pixels wide, and the
                // unselected state draws a gray border 1 pixel wide.
                if (_showBorder == true)
                {
                    Border.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 246, 0));
                    Border.BorderThickness = new Thickness(2);
                }
                else
                {
                    Border.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 128, 128, 128));
                    Border.BorderThickness = new Thickness(1);
                }
            }
        }
        public bool IsFirstImage
        {
            get
            {
                return ImageCount == 0;
            }
            // Assignments are ignored, because the value is derived from ImageCount.
            set
            {
            }
        }

        public bool IsModified
        {
            get
            {
                return _isModified;
            }
            set
            {
                // The event fires only on an actual change and before the field is written, so a
                // handler that reads IsModified still sees the old value. Setting true twice
                // raises it once.
                if (_isModified != value)
                {
                    OnLayoutChanged(new LayoutChangedEventArgs());
                }
                _isModified = value;
            }
        }
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                // Negative sizes are silently ignored: assigning -1 leaves both _width and
                // Resizer.Width at their previous values.
                if (value >= 0)
                {
                    _width = value;
                    Resizer.Width = _width;
                }
            }
        }
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (value >= 0)
                {
                    _height = value;
                    Resizer.Height = _height;
                }
            }
        }

        public Stretch Stretchmode
        {
            get
            {
                return _stretchmode;
            }
            set
            {
                _stretchmode = value;
                Cam2DImage.Stretch = value;
            }
        }

        public double Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
                // Left and Top both rebuild the margin from both fields, so setting one keeps the
                // other offset. Left = 10 with Top = 20 gives Thickness(10, 20, 0, 0).
                Resizer.Margin = new Thickness(_left, _top, 0, 0);
            }
        }
        public double Top
        {
            get
            {
                return _top;
            }
            set
            {
                _top = value;
                Resizer.Margin = new Thickness(_left, _top, 0, 0);
            }
        }
        public bool Is3DImage
        {
            get
            {
                return _is3DImage;
            }
            set
            {
                _is3DImage = value;
                // In 3D mode the 2D image is hidden and disabled. Switching back reassigns
                // _writeableBitmap as its source, so the last drawn frame shows again.
                if (_is3DImage == true)
                {
                    Cam2DImage.Visibility = Visibility.Hidden;
                    Cam2DImage.IsEnabled = false;
                }
                else
                {
                    Cam2DImage.Visibility = Visibility.Visible;
                    Cam2DImage.Source = _writeableBitmap;
                    Cam2DImage.IsEnabled = true;
                }
            }
        }

        public bool IsRec
        {
            get
            {
                return _isRec;
            }
            set
            {
                _isRec = value;
                if (_isRec == true)
                {
                    RecLabel.Visibility = Visibility.Visible;
                    RecLabel.IsEnabled = true;
                    // Both storyboards are begun as controllable. RecStoryBoard targets this
                    // control and FadeOutStoryBoard targets RecordingControl.
                    RecStoryBoard.Begin(this, true);
                    FadeOutStoryBoard.Begin(RecordingControl, true);
                    RecordingControl.Visibility = Visibility.Visible;
                    RecordingControl.IsEnabled = true;
                    RecordingControl.IsPlaying = true;
                    // When the control is not fully opaque, the storyboard that was just started
                    // is removed again, so the recording animation keeps running only at an
                    // Opacity of exactly 1.
                    if (Opacity != 1)
                    {
                        RecStoryBoard.Remove(this);
                    }
                }
                else
                {
                    RecLabel.Visibility = Visibility.Hidden;
                    RecLabel.IsEnabled = false;
                    RecordingControl.Visibility = Visibility.Hidden;
                    RecordingControl.IsEnabled = false;
                    // Only RecStoryBoard is stopped here. FadeOutStoryBoard and
                    // RecordingControl.IsPlaying are left as they are.
                    RecStoryBoard.Stop(this);
                }
            }
        }
        public bool Animate
        {
            get
            {
                return _animate;
            }
            set
            {
                _animate = value;
            }
        }
        public WebClient wc
        {
            get { return _wc; }
            set { _wc = value; }
        }
        public Hostlist Hosts
        {
            get
            {
                return _hosts;
            }
            set
            {
                _hosts = value;
            }
        }
        public string SceneFile
        {
            get
            {
                return _sceneFile;
            }
            set
            {
                _sceneFile = value;
            }
        }

        public MJpeg Mjpeg
        {
            get
            {
                return _mjpeg;
            }
            set
            {
                // The old stream is unsubscribed before it is shut down and removed from wc, so it
                // no longer delivers images or alive states to this control. This branch
                // dereferences wc, so wc must not be null.
                if (_mjpeg != null)
                {
                    _mjpeg.NewImageEvent -= lwCamControl_NewImageEvent;
                    _mjpeg.AliveEvent -= lwCamControl_AliveEvent;
                    _mjpeg.ShutDown = true;
                    wc.RemoveMJpeg(_mjpeg);
                    // The dim storyboard is stopped only when animation is on and the control is
                    // currently not fully opaque.
                    if (_animate == true && Opacity != 1)
                    {
                        DimmStoryboard.Stop(this);
                    }
                }
                _mjpeg = value;
                if (_mjpeg != null)
                {
                    // With host "h1" and camera "Door", the tooltip reads "host: h1" and "camera:
                    // Door" on two lines. ImageCount is reset, so IsFirstImage returns true until
                    // the count moves on.
                    wc.AddMJpeg(_mjpeg);
                    ToolTip = "host: " + wc.Host + "\ncamera: " + _mjpeg.Camera.Name;
                    _mjpeg.NewImageEvent += lwCamControl_NewImageEvent;
                    _mjpeg.AliveEvent += lwCamControl_AliveEvent;
                    ImageCount = 0;
                    CamNameLabel.Content = _mjpeg.Camera.Name;
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through lwCamControl_AliveEvent. Active changes nothing, so this
        /// method does not make the image visible again. Error and Inactive both hide the picture
        /// and show the no-view box.
        /// </summary>
        public void AliveEvent(MJpeg.AliveEventArgs e)
        {
            switch (e.AliveMode)
            {
                case MJpeg.ModeAlive.Active:
                    break;
                case MJpeg.ModeAlive.Error:
                case MJpeg.ModeAlive.Inactive:
                    Cam2DImage.Visibility = Visibility.Hidden;
                    Cam2DImage.IsEnabled = false;
                    NoViewViewBox.Visibility = Visibility.Visible;
                    // The camera name is read from _mjpeg, so the event is skipped when no stream
                    // is assigned. The latch is set after the handlers have run.
                    if (!Error && _mjpeg != null)
                    {
                        OnCameraError(new CameraErrorEventArgs(_wc, _mjpeg.Camera.Name, e.AliveMode));
                        Error = true;
                    }
                    break;
            }
        }

        private void lwCamControl_AliveEvent(object sender, MJpeg.AliveEventArgs e)
        {
            // BeginInvoke queues the call and returns at once, so the stream's caller does not
            // wait for AliveEvent. Send is the highest dispatcher priority.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new delAliveEvent(AliveEvent), e);
        }

        private void lwCamControl_NewImageEvent(object sender, MJpeg.NewImageEventArgs e)
        {
            // Invoke blocks the caller until DrawImage has finished on the UI thread, so the
            // stream waits for each frame to be drawn before it continues.
            Dispatcher.Invoke(DispatcherPriority.Send, new delDrawImage(DrawImage), e);
        }

        public event CameraErrorEventHandler CameraError;
        /// <summary>
        /// Raises CameraError with this control as the sender. The null check skips the call when
        /// no handler is attached.
        /// </summary>
        protected virtual void OnCameraError(CameraErrorEventArgs e)
        {
            if (CameraError != null)
            {
                CameraError(this, e);
            }
        }

        public event NewImageEventHandler NewImage;
        /// <summary>
        /// Follows the same pattern as OnCameraError: it invokes NewImage handlers with this
        /// control as sender and does nothing when none are attached.
        /// </summary>
        protected virtual void OnNewImage(NewImageEventArgs e)
        {
            if (NewImage != null)
            {
                NewImage(this, e);
            }
        }
    }
}
