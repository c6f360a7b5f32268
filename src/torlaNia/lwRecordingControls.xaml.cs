// PLACEHOLDER (skeleton): replaced by the recording-control issue.
using System;
using System.Windows.Controls;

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

        public bool IsPlaying { get; set; }
        public int ProgressMax { get; set; }
        public int ProgressValue { get; set; }
        public int PlaySpeed { get; set; }
        internal lwButton gw = new lwButton();
        internal Button hj = new Button();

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
                public byte[] ML { get; set; }
            }
        }
    }
}
