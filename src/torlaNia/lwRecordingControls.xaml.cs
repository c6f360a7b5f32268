/*
 * Playback controls for a recording, made of Play and Pause buttons, a progress bar and a speed
 * slider. Each user action is reported through RecordingControlEvent, whose arguments carry the
 * event kind, a frame number and the current speed. The host sets ProgressMax and then
 * ProgressValue to move the bar, and sets IsPlaying to swap the visible button. When a playing
 * scene reaches its last frame, the control stops itself and raises EndOfScene.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace torlaNia
{
    public partial class lwRecordingControls : UserControl
    {
        public enum Event
        {
            PlayButton, PauseButton, PreviousButton, NextButton, PreviousSceneButton, NextSceneButton,
            ProgressBar, PlayFactor, AutoPlayNextScene, JPEGExport, AVIExport, EndOfScene
        }

        public delegate void RecordingControlEventHandler(object sender, RecordingControlEventArgs e);

        public event RecordingControlEventHandler RecordingControlEvent;

        private int progressValue;
        private int progressMax;
        private bool isPlaying;

        public lwRecordingControls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows Pause while playing and Play otherwise.
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                isPlaying = value;
                PlayButton.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                PauseButton.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public int ProgressMax
        {
            get { return progressMax; }
            set
            {
                progressMax = value;
                Progress.Maximum = value;
            }
        }

        /// <summary>
        /// Reaching ProgressMax while playing stops and raises EndOfScene once.
        /// </summary>
        public int ProgressValue
        {
            get { return progressValue; }
            set
            {
                progressValue = value;
                Progress.Value = value;
                // The ProgressMax check keeps a zero range from ending the scene at once. With
                // ProgressMax 250, setting 250 while playing turns IsPlaying false first, so
                // EndOfScene handlers see the stopped state. Later values raise nothing until
                // IsPlaying is set again.
                if (IsPlaying && ProgressMax > 0 && value >= ProgressMax)
                {
                    IsPlaying = false;
                    OnRecordingControlEvent(Event.EndOfScene);
                }
            }
        }

        /// <summary>
        /// Playing speed in percent, 100 plays at normal speed.
        /// </summary>
        public int PlaySpeed
        {
            get { return (int)SpeedSlider.Value; }
        }

        private void OnRecordingControlEvent(Event ev)
        {
            if (RecordingControlEvent != null)
                RecordingControlEvent(this, new RecordingControlEventArgs { Event = ev, SelectedImage = ProgressValue, PlayFactor = PlaySpeed });
        }

        // Each button names its event in its Tag.
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggled before the event is raised, so handlers read the new IsOn state.
            if (sender == AutoPlayNextSceneButton)
                AutoPlayNextSceneButton.IsOn = !AutoPlayNextSceneButton.IsOn;
            // A Tag that is not exactly a member name of Event makes Enum.Parse throw.
            OnRecordingControlEvent((Event)Enum.Parse(typeof(Event), (string)((FrameworkElement)sender).Tag));
        }

        // The frame under the pointer, in proportion to the bar's width.
        private void Progress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Before layout the width is zero, and the ratio below divides by it.
            if (Progress.ActualWidth <= 0 || RecordingControlEvent == null)
                return;
            // A width of 200, a click at x 50 and a ProgressMax of 400 give 50 / 200 * 400 = 100.
            // Math.Round rounds halves to even, so 2.5 becomes 2.
            int frame = (int)Math.Round(e.GetPosition(Progress).X / Progress.ActualWidth * ProgressMax);
            // Raised directly so that SelectedImage holds the clicked frame rather than
            // ProgressValue, and moving the bar is left to the handler.
            RecordingControlEvent(this, new RecordingControlEventArgs { Event = Event.ProgressBar, SelectedImage = frame, PlayFactor = PlaySpeed });
        }

        // Also raised while InitializeComponent sets the range, before anyone listens.
        private void SpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // OnRecordingControlEvent checks for listeners before it reads PlaySpeed, so those
            // early changes pass silently.
            OnRecordingControlEvent(Event.PlayFactor);
        }

        public class RecordingControlEventArgs : EventArgs
        {
            // Parameter names of the area-zoom request.
            public static string ItemX = "&x1=";
            public static string ItemY = "&y1=";
            public static string ItemX2 = "&x2=";
            public static string ItemY2 = "&y2=";

            // Stands for a string that the code hides.
            internal static string Ⴐ(int keyA, Type keyB, int keyC, char keyD) => string.Empty;

            public Event Event { get; set; }
            public int SelectedImage { get; set; }
            public int PlayFactor { get; set; }

            public class NewImageEventArgs : EventArgs
            {
                public string CameraName { get; set; }
                public byte[] MotionMask { get; set; }
            }
        }
    }
}
