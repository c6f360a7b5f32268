using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using go1984Mobile;
using Wpf_Ijl.Weldavia.Ipp;

namespace torlaNia
{
    public partial class LWCamControl : UserControl, IDisposable
    {
        /// <summary>
        /// Shows a decoded frame (3 bytes per pixel, blue first) and keeps its JPEG and scene
        /// data. Runs on the UI thread.
        /// </summary>
        public void DrawImage(MJpeg.NewImageEventArgs e)
        {
            // The bitmap is made again only when the frame size changes.
            if (_writeableBitmap == null || _writeableBitmap.PixelWidth != e.bmpwidth || _writeableBitmap.PixelHeight != e.bmpheight)
            {
                _writeableBitmap = new WriteableBitmap(e.bmpwidth, e.bmpheight, 96, 96, PixelFormats.Bgr24, null);
                Cam2DImage.Source = _writeableBitmap;
            }
            _writeableBitmap.WritePixels(new Int32Rect(0, 0, e.bmpwidth, e.bmpheight), e.bitmapBytes, e.bmpwidth * 3, 0);

            // A frame ends a shown error; in 3D mode the 2D image stays hidden.
            NoViewViewBox.Visibility = Visibility.Hidden;
            if (!Is3DImage)
            {
                Cam2DImage.Visibility = Visibility.Visible;
                Cam2DImage.IsEnabled = true;
            }

            JpegBytes = e.JPeg.JpegBytes;
            JpegBytesTimeStamp = e.JPeg.TimeStamp;
            NextSceneFile = e.NextSceneFile;
            PreviousSceneFile = e.PreviousSceneFile;
            ImageCount++;

            RecordingControl.ProgressMax = e.Count;
            RecordingControl.ProgressValue = e.Index;

            OnNewImage(new NewImageEventArgs());
        }

        /// <summary>
        /// Decodes the JPEG into bitmapBytes.
        /// </summary>
        private void IJLDecompress(byte[] jpeg)
        {
            int width, height;
            GetImageSize(jpeg, out width, out height);
            if (bitmapBytes == null || bitmapBytes.Length != width * height * 3)
                bitmapBytes = new byte[width * height * 3];

            ijl.IJLERR err = ijl.ijlReadWholeImage(jpeg, bitmapBytes);
            if (err != ijl.IJLERR.IJL_OK)
                throw new InvalidDataException(GetIjlErrorString(err));
        }

        private void GetImageSize(byte[] jpeg, out int width, out int height)
        {
            ijl.IJLERR err = ijl.ijlReadParams(jpeg, out width, out height);
            if (err != ijl.IJLERR.IJL_OK)
                throw new InvalidDataException(GetIjlErrorString(err));
        }
    }
}
