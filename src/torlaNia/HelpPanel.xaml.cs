/*
 * A drag-style joystick control: pressing on the handle records a start point, and dragging
 * offsets the handle by up to 10 units per axis. While the offset is non-zero, a 500 ms timer
 * keeps raising Move with that offset, so holding the handle still keeps the movement going.
 * Releasing the button or leaving the control zeroes the offset, stops the timer and recentres the
 * handle. The mouse handlers and the timer share the offset through arrowState.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LorsaLor;
using Wpf_Ijl;
using CalDate = Microsoft.Samples.KMoore.WPFSamples.DateControls.CalendarDate;
using Kent.Boogaart.Windows.Controls;
using torlaNia.Properties;

namespace torlaNia
{
    public partial class lwJoystik : UserControl
    {
        private Point mouseDragPoint;
        private Point offsetPoint = new Point();
        private lwArrowButton.dependencies arrowState = new lwArrowButton.dependencies();

        public event MoveEventHandler Move;
        
        public lwJoystik()
        {
            arrowState.X = 1;
            arrowState.Y = 1;

            this.InitializeComponent();

            // The interval is in milliseconds, so Move fires about twice a second while the handle
            // is off centre.
            arrowState.updateTimer = new System.Timers.Timer(500);
            arrowState.updateTimer.Start();
            arrowState.updateTimer.Stop();
            arrowState.updateTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so Move subscribers run off
        /// the UI thread.
        /// </summary>
        void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            MoveEventArgs args = null;
            if (arrowState.X != 0 || arrowState.Y != 0)
            {
                args = new MoveEventArgs();
                args.Pan = (int)arrowState.X;
                // Screen Y grows downward, so the sign is flipped to make dragging up a positive
                // Tilt. The casts truncate, so an offset of 0.4 keeps the timer running but sends
                // Pan 0.
                args.Tilt = (int)(-arrowState.Y);
                OnMove(args);
            }

            else
                arrowState.updateTimer.Stop();
        }

        public class MoveEventArgs : EventArgs
        {
            int panDelta;
            int tiltDelta;

            public int Pan
            {
                get { return panDelta; }
                set { panDelta = value; }
            }

            public int Tilt
            {
                get { return tiltDelta; }
                set { tiltDelta = value; }
            }
        }

        protected virtual void OnMove(MoveEventArgs e)
        {
            if (Move != null)
                Move(this, e);
        }

        private void JoystickPath_DragEnter(object sender, DragEventArgs e)
        {

        }

        private void JoystickPath_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                arrowState.Startpoint = new Point(e.GetPosition(this).X, e.GetPosition(this).Y);
            }
        }

        private void JoystickPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mouseDragPoint = e.GetPosition(this);
                // The offset is measured from the press point. For example, a press at (50,50) and
                // a move to (65,47) give (15,-3), which is clamped to (10,-3) and later sent as
                // Pan 10, Tilt 3.
                offsetPoint.X = mouseDragPoint.X - arrowState.Startpoint.X;
                offsetPoint.Y = mouseDragPoint.Y - arrowState.Startpoint.Y;

                if (offsetPoint.X > 10)
                    offsetPoint.X = 10;
                if (offsetPoint.X < -10)
                    offsetPoint.X = -10;
                if (offsetPoint.Y > 10)
                    offsetPoint.Y = 10;
                if (offsetPoint.Y < -10)
                    offsetPoint.Y = -10;

                arrowState.X = offsetPoint.X;
                arrowState.Y = offsetPoint.Y;

                if (arrowState.X != 0 || arrowState.Y != 0)
                    arrowState.updateTimer.Start();

                MoveEllipseForMouse();
            }
        }

        void MoveEllipseForMouse()
        {
            // A new transform replaces the old one, so the handle is drawn at the clamped offset
            // from its laid-out position.
            PathHandle.RenderTransform = new TranslateTransform(arrowState.X, arrowState.Y);
        }

        private void JoystickPath_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
                arrowState.updateTimer.Stop();

                // Zeroing the offset here also makes any Elapsed call already under way stop the
                // timer rather than send a move.
                arrowState.X = 0;
                arrowState.Y = 0;

                MoveEllipseForMouse();
        }

        private void JoystickPath_MouseLeave(object sender, MouseEventArgs e)
        {
            arrowState.updateTimer.Stop();

            arrowState.X = 0;
            arrowState.Y = 0;

            MoveEllipseForMouse();
        }
    }
}
