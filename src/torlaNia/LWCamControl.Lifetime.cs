/*
 * A WPF camera tile control's lifetime and event wiring. Custom events keep their subscribers in
 * private delegate fields through explicit add/remove accessors, and protected virtual On* methods
 * raise them. The constructor loads storyboards from resources, starts the recording animation,
 * hooks the resizer and recording-control events and adds a hidden rectangle to the layout root.
 * Dispose undoes those hooks, shuts down the MJPEG source and clears the image, and reposts itself
 * to the dispatcher when called off the UI thread. While the user drags the resizer, the
 * coordinates label shows the tile's position and size for non-3D images.
 */
using System;
using System.Drawing;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;

using go1984Mobile;
using torlaNia.Properties;
using Kent.Boogaart.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for LWCamControl.xaml
    /// </summary>
    public partial class LWCamControl : UserControl, IDisposable
    {
        /// <summary>
        /// Subscribers go into the private wheelEventHandler field rather than a compiler-generated
        /// one, so OnWheel reads that same field.
        /// </summary>
        public event WheelEventHandler Wheel
        {
            add { wheelEventHandler += value; }
            remove { wheelEventHandler -= value; }
        }

        /// <summary>
        /// The null check skips raising when nobody is subscribed. Handlers run synchronously on
        /// the calling thread, with this control as sender. The other On* methods below follow the
        /// same pattern.
        /// </summary>
        protected virtual void OnWheel(WheelEventArgs e)
        {
            if (wheelEventHandler != null)
            {
                wheelEventHandler(this, e);
            }
        }

        public event PrevNextSceneEventHandler PrevNextScene
        {
            add { prevNextSceneEventHandler += value; }
            remove { prevNextSceneEventHandler -= value; }
        }

        protected virtual void OnPrevNextScene(PrevNextSceneEventArgs e)
        {
            if (prevNextSceneEventHandler != null)
            {
                prevNextSceneEventHandler(this, e);
            }
        }

        public event ClickEventHandler Click
        {
            add { clickEventHandler += value; }
            remove { clickEventHandler -= value; }
        }



        protected virtual void OnClick(ClickEventArgs e)
        {
            if (clickEventHandler != null)
            {
                clickEventHandler(this, e);
            }
        }

        public event DeleteEventHandler Delete
        {
            add { deleteEventHandler += value; }
            remove { deleteEventHandler -= value; }
        }

        protected virtual void OnDelete(DeleteEventArgs e)
        {
            if (deleteEventHandler != null)
            {
                deleteEventHandler(this, e);
            }
        }

        public event MainCameraEventHandler MainCamera
        {
            add { mainCameraEventHandler += value; }
            remove { mainCameraEventHandler -= value; }
        }

        protected virtual void OnMainCamera(MainCameraEventArgs e)
        {
            if (mainCameraEventHandler != null)
            {
                mainCameraEventHandler(this, e);
            }
        }

        public event LayoutChangedEventHandler LayoutChanged
        {
            add { layoutChangedEventHandler += value; }
            remove { layoutChangedEventHandler -= value; }
        }

        protected virtual void OnLayoutChanged(LayoutChangedEventArgs e)
        {
            if (layoutChangedEventHandler != null)
            {
                layoutChangedEventHandler(this, e);
            }
        }

        /// <summary>
        /// Computes a rectangle with the aspect ratio of src that fits in the dest rectangle
        /// </summary>
        /// <param name="dest">rectangle to fit in</param>
        /// <param name="src">rectangle whose aspect ratio is kept</param>
        /// <param name="keepWidth">whether the resulting rectangle should take the width of dest at the expense of its height</param>
        /// <param name="keepHeight">whether the resulting rectangle should take the height of dest at the expense of its width</param>
        /// <returns>the resulting rectangle</returns>
        public static RectangleF ScaleRect(RectangleF dest, RectangleF src, bool keepWidth, bool keepHeight)
        {
            // The result always sits at the origin, so the caller must position it. Example: src
            // 16x9 (ratio 1.78) into dest 100x100 (ratio 1) takes the first branch and yields
            // 100x56.25, or 177.8x100 with keepHeight, which overflows dest's width. src 4x3 into
            // dest 200x100 takes the else branch and yields 133.3x100.
            RectangleF newRec;
            // Float division does not throw, so a zero height gives an infinite or NaN ratio. Any
            // comparison with NaN is false, so a NaN ratio falls to the else branch.
            float destRatio = dest.Width / dest.Height;
            float srcRatio = src.Width / src.Height;
            if (srcRatio > destRatio)
            {
                if (keepHeight)
                {
                    newRec = new RectangleF(0, 0, dest.Height * srcRatio, dest.Height);
                }
                else
                {
                    newRec = new RectangleF(0, 0, dest.Width, dest.Width / srcRatio);
                }
            }
            else
            {
                if (keepWidth)
                {
                    newRec = new RectangleF(0, 0, dest.Width, dest.Width / srcRatio);
                }
                else
                {
                    newRec = new RectangleF(0, 0, dest.Height * srcRatio, dest.Height);
                }
            }
            return newRec;
        }

        public LWCamControl()
        {
            this.InitializeComponent();
            BlurBitmapEffect blurEffect = new BlurBitmapEffect();
            this.Stretchmode = Stretch.Uniform;
            Cam2DImage.Stretch = Stretch.Uniform;

            // FindResource throws if a key is missing. The fade-out storyboard is looked up
            // through RecordingControl's resources, not this control's.
            RecStoryBoard = (Storyboard)this.FindResource("RecStoryboard");
            RedBorderStoryBoard = (Storyboard)this.FindResource("RedBorder1Storyboard");
            FadeOutStoryBoard = (Storyboard)RecordingControl.FindResource("FadeOutStoryBoard");
            DimmStoryboard = (Storyboard)this.FindResource("DimmStoryboard");

            // Passing true makes the storyboard controllable, so later calls with this same
            // control can pause or stop it.
            RecStoryBoard.Begin(this, true);

            IsRec = false;
            IsModified = false;
            this.ShowRedBorder = false;
            // This subscription and the SizeChanged one below are removed again in Dispose.
            RecordingControl.RecordingControlEvent += new lwRecordingControls.RecordingControlEventHandler(RecordingControl_CallbackClick);
            RecordingControl.AutoPlayNextSceneButton.IsOn = torlaNia.Properties.Settings.Default.AutoPlayNextScene;
            // With StaysOpen false, the popup closes when the user clicks outside it.
            CamPopup.StaysOpen = false;
            Resizer.SizeChanged += new SizeChangedEventHandler(Resizer_SizeChanged);
            CacheBrush = null;
            CoordDockPanel.Visibility = Visibility.Hidden;
            // The rectangle is built in code and owned by LayoutRoot, and it stays hidden until
            // shown.
            rec = new System.Windows.Shapes.Rectangle();
            LayoutRoot.Children.Add(rec);
            rec.Visibility = Visibility.Hidden;
            AereaStartCoord.X = 0;
            AereaStartCoord.Y = 0;
            AereaEndCoord.X = 0;
            AereaEndCoord.Y = 0;
        }

        public void Dispose()
        {
            // CheckAccess is true only on the dispatcher's own thread, where touching these UI
            // objects is allowed.
            if (this.Dispatcher.CheckAccess())
            {
                // A new delegate to the same method still removes the original subscription, since
                // delegates compare by target and method. A second call finds Resizer already null.
                if (Resizer != null)
                    Resizer.SizeChanged -= new SizeChangedEventHandler(Resizer_SizeChanged);
                Resizer = null;
                RecordingControl.RecordingControlEvent -= new lwRecordingControls.RecordingControlEventHandler(RecordingControl_CallbackClick);
                if (_mjpeg != null)
                {
                    // The ShutDown flag is set before the reference is dropped through the Mjpeg
                    // property.
                    _mjpeg.ShutDown = true;
                    Mjpeg = null;
                }

                Cam2DImage.Source = null;
                if (_writeableBitmap != null)
                {
                    // Freezing makes the bitmap read-only before the field lets go of it.
                    _writeableBitmap.Freeze();
                    _writeableBitmap = null;
                }
            }
            else
            {
                // The queued call later runs on the UI thread and takes the first branch.
                // GC.SuppressFinalize still runs at once, before that cleanup happens.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new delDispose(Dispose));
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer thread is not the UI thread, so this path always goes through the
        /// BeginInvoke branch of Dispose.
        /// </summary>
        ~LWCamControl()
        {
            Dispose();
        }

        void Resizer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A size change that does not come from dragging sets IsModified to false and leaves
            // the label unchanged.
            IsModified = Resizer.IsDragging;
            if (!Is3DImage && IsModified)
            {
                // The int casts truncate toward zero. For example, a Left of 10.7 shows as 10.
                CoordLabel.Content = string.Concat(new string[]
                {
                    "",
                    ((int)Left).ToString(),
                    ",",
                    ((int)Top).ToString(),
                    "",
                    ((int)Resizer.ActualWidth).ToString(),
                    "",
                    ((int)Resizer.ActualHeight).ToString()
                });
                CoordDockPanel.Visibility = Visibility.Visible;
            }
        }
    }
}
