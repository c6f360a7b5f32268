/*
 * Declares the delegate types for the control's events and the private fields that hold their
 * subscribers, along with the click arguments class. Subscribers are added and removed through the
 * event accessors, and the matching On methods call these fields only when they are non-null.
 * Click arguments carry the camera name, the click count and, for a Ctrl-drag, a zoom area in
 * bitmap pixels.
 */
using System;
using go1984Mobile;

namespace torlaNia
{
    public partial class LWCamControl
    {
        public delegate void WheelEventHandler(object sender, WheelEventArgs e);
        public delegate void PrevNextSceneEventHandler(object sender, PrevNextSceneEventArgs e);
        public delegate void ClickEventHandler(object sender, ClickEventArgs e);
        public delegate void DeleteEventHandler(object sender, DeleteEventArgs e);
        public delegate void MainCameraEventHandler(object sender, MainCameraEventArgs e);
        public delegate void LayoutChangedEventHandler(object sender, LayoutChangedEventArgs e);
        public delegate void CameraErrorEventHandler(object sender, CameraErrorEventArgs e);
        public delegate void NewImageEventHandler(object sender, NewImageEventArgs e);

        /// <summary>
        /// Dispose queues a delDispose to the dispatcher when it is called off the UI thread;
        /// delDrawImage matches the signature of DrawImage.
        /// </summary>
        public delegate void delAliveEvent(MJpeg.AliveEventArgs e);
        public delegate void delDrawImage(MJpeg.NewImageEventArgs e);
        public delegate void delDispose();

        // Backing fields of the custom event accessors in LWCamControl.Lifetime.cs.
        private WheelEventHandler wheelEventHandler;
        private PrevNextSceneEventHandler prevNextSceneEventHandler;
        private ClickEventHandler clickEventHandler;
        private DeleteEventHandler deleteEventHandler;
        private MainCameraEventHandler mainCameraEventHandler;
        private LayoutChangedEventHandler layoutChangedEventHandler;

        /// <summary>
        /// A click or a dragged area on the picture of a camera.
        /// </summary>
        public partial class ClickEventArgs : EventArgs
        {
            // Parameter names of the PTZ click and area-zoom requests.
            public static string X = "&x=";
            public static string Y = "&y=";
            public static string Width = "&width=";
            public static string Height = "&height=";

            /// <summary>
            /// A press fills only Cam and ClickCount, so the coordinates stay 0. A Ctrl-drag
            /// release also sets x, y, x2 and y2 in bitmap pixels, and sets width and height to the
            /// shown area scaled by the same factor. Cam is null when the press comes in
            /// LocalRecording mode without a stream.
            /// </summary>
            public string Cam { get; set; }
            public int ClickCount { get; set; }
            public int x { get; set; }
            public int y { get; set; }
            public int x2 { get; set; }
            public int y2 { get; set; }
            public int width { get; set; }
            public int height { get; set; }
        }
    }
}
