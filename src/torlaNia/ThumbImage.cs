using System;
using System.IO;
using System.Net;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using go1984Mobile;

namespace torlaNia
{
    /// <summary>
    /// A thumbnail tile: the camera's current picture, or with a record day the first frame of
    /// scene Index of that day.
    /// </summary>
    public class ThumbImage : UserControl
    {
        private readonly Border border = new Border();
        private readonly Image image = new Image();
        private bool showBorder;

        // Record day of the last scene thumb fetched.
        public static string Timestamp;

        // Stands for a string that the code hides.
        internal static string Ⴜ(int keyA, int keyB, int keyC, int keyD) => string.Empty;

        public ThumbImage()
        {
            image.Stretch = Stretch.Uniform;
            border.BorderThickness = new System.Windows.Thickness(2);
            border.BorderBrush = Brushes.Transparent;
            border.Background = Brushes.Black;
            border.Child = image;
            Content = border;
        }

        public int Index { get; set; }
        public int Quality { get; set; }
        public go1984Mobile.WebClient WebClient { get; set; }
        public Grid Maingrid { get; set; }
        public ScrollViewer ThumbScrollViewer { get; set; }
        public string Camname { get; set; }
        public Recording.RecordDay Recordday { get; set; }

        public bool ShowBorder
        {
            get { return showBorder; }
            set
            {
                showBorder = value;
                border.BorderBrush = value ? Brushes.Orange : Brushes.Transparent;
            }
        }

        /// <summary>
        /// The scene this tile shows; null for the live picture.
        /// </summary>
        public string SceneFileName
        {
            get
            {
                Recording.RecordDay day = Recordday;
                if (day == null || Index >= day.SceneList.Count)
                    return null;
                return day.SceneList[Index];
            }
        }

        /// <summary>
        /// Runs on a pool thread: fetches the JPEG, decodes it there and hands the frozen
        /// picture to the dispatcher. A failed fetch leaves the tile as it is.
        /// </summary>
        public void GetThumb(object state)
        {
            try
            {
                string url;
                Recording.RecordDay day = Recordday;
                if (day != null)
                {
                    string scene = SceneFileName;
                    if (scene == null)
                        return;
                    url = "/services/playback/thumb/" + Camname + "/" + day.Day + "/" + scene + "?quality=" + Quality;
                    Timestamp = day.Day;
                }
                else
                    url = "/services/thumb/" + Camname + "?quality=" + Quality;

                MemoryStream ms = new MemoryStream();
                using (HttpWebResponse response = WebClient.Get(url))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        return;
                    using (Stream stream = response.GetResponseStream())
                        stream.CopyTo(ms);
                }
                ms.Position = 0;

                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                bi.Freeze();

                Dispatcher.BeginInvoke(new Action(() => image.Source = bi));
            }
            catch (Exception ex)
            {
                WebClient.LogError("ThumbImage.GetThumb " + ex.Message);
            }
        }
    }
}
