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
        private lwArrowButton.dependencies arrowButton = new lwArrowButton.dependencies();

        public event MoveEventHandler Move;
        
        public lwJoystik()
        {
            arrowButton.X = 1;
            arrowButton.Y = 1;

            this.InitializeComponent();

            arrowButton.updateTimer = new System.Timers.Timer(500);
            arrowButton.updateTimer.Start();
            arrowButton.updateTimer.Stop();
            arrowButton.updateTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateTimer_Elapsed);
        }

        void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            MoveEventArgs args = null;
            if (arrowButton.X != 0 || arrowButton.Y != 0)
            {
                args = new MoveEventArgs();
                args.Pan = (int)arrowButton.X;
                args.Tilt = (int)(-arrowButton.Y);
                OnMove(args);
            }

            else
                arrowButton.updateTimer.Stop();
        }

        public class MoveEventArgs : EventArgs
        {
            int panDelta;
            int panTilt;

            public int Pan
            {
                get { return panDelta; }
                set { panDelta = value; }
            }

            public int Tilt
            {
                get { return panTilt; }
                set { panTilt = value; }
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
                arrowButton.Startpoint = new Point(e.GetPosition(this).X, e.GetPosition(this).Y);
            }
        }

        private void JoystickPath_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mouseDragPoint = e.GetPosition(this);
                offsetPoint.X = mouseDragPoint.X - arrowButton.Startpoint.X;
                offsetPoint.Y = mouseDragPoint.Y - arrowButton.Startpoint.Y;

                if (offsetPoint.X > 10)
                    offsetPoint.X = 10;
                if (offsetPoint.X < -10)
                    offsetPoint.X = -10;
                if (offsetPoint.Y > 10)
                    offsetPoint.Y = 10;
                if (offsetPoint.Y < -10)
                    offsetPoint.Y = -10;

                arrowButton.X = offsetPoint.X;
                arrowButton.Y = offsetPoint.Y;

                if (arrowButton.X != 0 || arrowButton.Y != 0)
                    arrowButton.updateTimer.Start();

                MoveEllipseForMouse();
            }
        }

        void MoveEllipseForMouse()
        {
            Transform handleTransform = new TranslateTransform(arrowButton.X, arrowButton.Y);
            PathHandle.RenderTransform = handleTransform;
        }

        private void JoystickPath_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
                arrowButton.updateTimer.Stop();

                arrowButton.X = 0;
                arrowButton.Y = 0;

                MoveEllipseForMouse();
        }

        private void JoystickPath_MouseLeave(object sender, MouseEventArgs e)
        {
            arrowButton.updateTimer.Stop();

            arrowButton.X = 0;
            arrowButton.Y = 0;

            MoveEllipseForMouse();
        }
    }
}
