/*
 * Handles mouse input on the camera image and saves the current JPEG frame to disk. A left press
 * with Ctrl held records a start point, scaled from displayed to bitmap pixels, and places the
 * rectangle rec there. Moving with Ctrl and the button held sizes rec. The release scales an end
 * point, raises OnClick with both corners and a size, then resets the shared AereaStartCoord and
 * AereaEndCoord. Plain presses and wheel turns raise OnClick or OnWheel with just the camera name,
 * and only when _mjpeg exists; LocalRecording mode also reports presses with no camera.
 */
namespace torlaNia {
    using torlaNia.Properties;
    using go1984Mobile;
    using Kent.Boogaart.Windows.Controls;
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Shapes;

    public partial class LWCamControl : UserControl, IDisposable {
        /// <summary>
        /// Any exception while copying, asking or writing is caught, shown and ends the save.
        /// </summary>
        private void saveJPegToDisk() {
            using (MemoryStream memoryStream = new MemoryStream()) {
                try {
                    // The bytes are copied before the dialog opens, so the frame saved is the one
                    // held when saving began; a null JpegBytes throws here and lands in the catch
                    // below.
                    memoryStream.Write(JpegBytes, 0, JpegBytes.Length);
                    SaveFileDialog fileDialog = new SaveFileDialog();
                    // Colons in the time are replaced with 'h', since Windows file names cannot
                    // contain ':'; for example 14:05:09 becomes 14h05h09.
                    fileDialog.FileName = Properties.Resources.pictureString + " " + JpegBytesTimeStamp.ToShortDateString() + " " + JpegBytesTimeStamp.ToLongTimeString().Replace(':', 'h');
                    // ShowDialog returns a nullable bool, so a cancelled or closed dialog writes
                    // nothing.
                    if (fileDialog.ShowDialog() == true) {
                        File.WriteAllBytes(fileDialog.FileName, memoryStream.ToArray());
                    }
                }
                catch (Exception e) {
                    MessageBox.Show(e.Message, Properties.Resources.pictureString, MessageBoxButton.OK);
                }
            }
        }

        private void Cam2DImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            ClickEventArgs clickEvent = null;

            // Without a stream there is no camera name to report, so presses are dropped except in
            // LocalRecording, where the click goes out with Cam null.
            if (_mjpeg == null) {
                if (Window1.Mode == ApplicationMode.LocalRecording) {
                    clickEvent = new ClickEventArgs {
                        Cam = null,
                        ClickCount = e.ClickCount,
                    };
                    this.OnClick(clickEvent);
                }
                return;
            }

            clickEvent = new ClickEventArgs {
                Cam = this._mjpeg.Camera.Name,
                ClickCount = e.ClickCount,
            };

            if (Keyboard.Modifiers == ModifierKeys.Control) {
                #region 区域放大 - 控制
                // The smaller of the two bitmap-to-display ratios is used. For a 1280x720 bitmap
                // shown at 640x400, the ratios are 2 and 1.8, so multi is 1.8, and a press at
                // (100,50) is stored as (180,90).
                double imgscalFactorWidth = this._writeableBitmap.PixelWidth / this.Cam2DImage.ActualWidth;
                double imgscalFactorHeight = this._writeableBitmap.PixelHeight / this.Cam2DImage.ActualHeight;
                double multi = Math.Min(imgscalFactorWidth, imgscalFactorHeight);
                AereaStartCoord.X = e.GetPosition(this.Cam2DImage).X * multi;
                AereaStartCoord.Y = e.GetPosition(this.Cam2DImage).Y * multi;
                #endregion

                #region 区域放大
                // The margin anchors rec's top-left corner at the press point, and MouseMove then
                // measures the drag relative to rec.
                rec.Margin = new Thickness(e.GetPosition(this.Resizer).X, e.GetPosition(this.Resizer).Y, 0, 0);
                #endregion
            }

            // Every press with a stream raises a click carrying only Cam and ClickCount, whether
            // or not Ctrl is held.
            this.OnClick(clickEvent);
        }

        private void Cam2DImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            LWCamControl.ClickEventArgs clickEvent = null;

            // The end point and size are scaled to bitmap pixels like the press point. In Live mode
            // the image's shown size gives width and height.
            if (Window1.Mode == ApplicationMode.View) {
                #region 区域放大

                // The rectangle is hidden on any release in View mode, even when no area event
                // follows.
                rec.SetValue(Rectangle.VisibilityProperty, Visibility.Hidden);
                if (_mjpeg != null) {
                    if (Keyboard.Modifiers == ModifierKeys.Control) {
                        double imgscalFactorWidth = this._writeableBitmap.PixelWidth / this.Cam2DImage.ActualWidth;
                        double imgscalFactorHeight = this._writeableBitmap.PixelHeight / this.Cam2DImage.ActualHeight;
                        double multi = Math.Min(imgscalFactorWidth, imgscalFactorHeight);

                        // Here the point is taken relative to the whole UserControl and truncated
                        // to whole pixels before scaling, unlike the Live branch.
                        AereaEndCoord.X = (int)e.GetPosition(this.UserControl).X * multi;
                        AereaEndCoord.Y = (int)e.GetPosition(this.UserControl).Y * multi;

                        // The start point comes from the Ctrl press; if the press lacked Ctrl, x
                        // and y are the zeros left by the last reset.
                        clickEvent = new LWCamControl.ClickEventArgs {
                            Cam = this._mjpeg.Camera.Name,
                            ClickCount = e.ClickCount,
                            x = (int)AereaStartCoord.X,
                            y = (int)AereaStartCoord.Y,
                            x2 = (int)AereaEndCoord.X,
                            y2 = (int)AereaEndCoord.Y,
                            width = (int)(this.UserControl.Width * multi),
                            height = (int)(this.UserControl.Height * multi)
                        };
                        this.OnClick(clickEvent);
                    }
                }

                #endregion
            }
            else if (Window1.Mode == ApplicationMode.Live) {
                rec.SetValue(Rectangle.VisibilityProperty, Visibility.Hidden);

                if (_mjpeg != null) {
                    if (Keyboard.Modifiers == ModifierKeys.Control) {
                        double multi = Math.Min(this._writeableBitmap.PixelWidth / this.Cam2DImage.ActualWidth, this._writeableBitmap.PixelHeight / this.Cam2DImage.ActualHeight);
                        AereaEndCoord.X = e.GetPosition(this.Cam2DImage).X * multi;
                        AereaEndCoord.Y = e.GetPosition(this.Cam2DImage).Y * multi;

                        clickEvent = new LWCamControl.ClickEventArgs {
                            Cam = this._mjpeg.Camera.Name,
                            ClickCount = e.ClickCount,
                            x = (int)AereaStartCoord.X,
                            y = (int)AereaStartCoord.Y,
                            x2 = (int)AereaEndCoord.X,
                            y2 = (int)AereaEndCoord.Y,
                            width = (int)(this.Cam2DImage.ActualWidth * multi),
                            height = (int)(this.Cam2DImage.ActualHeight * multi)
                        };

                        // Writes the scaled corners and size to the console before the event is
                        // raised.
                        System.Console.WriteLine("x:" + clickEvent.x + ",y:" + clickEvent.y + ",x2:" + clickEvent.x2 + ",y2:" + clickEvent.y2 + ",width:" + clickEvent.width + ",height:" + clickEvent.height);

                        this.OnClick(clickEvent);
                    }
                }
            }
            else {
                // Other modes leave the rectangle and both stored points unchanged.
                return;
            }

            // Clearing both points after each View or Live release keeps an earlier drag from
            // leaking into the next one.
            this.AereaStartCoord.X = this.AereaStartCoord.Y = 0;
            this.AereaEndCoord.X = 0;
            this.AereaEndCoord.Y = 0;
        }

        private void Cam2DImage_MouseMove(object sender, MouseEventArgs e) {
            if (e.LeftButton == MouseButtonState.Pressed) {
                // Releasing Ctrl mid-drag hides the rectangle, although the stored start point
                // stays.
                if (Keyboard.Modifiers != ModifierKeys.Control) {
                    rec.SetValue(Rectangle.VisibilityProperty, Visibility.Hidden);
                    return;
                }

                #region 区域放大
                rec.Stroke = Brushes.Green;
                rec.Visibility = Visibility.Visible;
                rec.HorizontalAlignment = HorizontalAlignment.Left;
                rec.VerticalAlignment = VerticalAlignment.Top;
                rec.StrokeThickness = 2;
                // The position relative to rec is the offset from the press point. Math.Abs keeps
                // the size positive when dragging up or left, but the rectangle still grows right
                // and down from its anchored corner.
                rec.Width = Math.Abs(e.GetPosition(rec).X - 2);
                rec.Height = Math.Abs(e.GetPosition(rec).Y - 2);
                #endregion
            }
            else {
                rec.SetValue(Rectangle.VisibilityProperty, Visibility.Hidden);
            }
        }

        private void Cam2DImage_MouseWheel(object sender, MouseWheelEventArgs e) {
            LWCamControl.WheelEventArgs wheelEvent = null;

            if (_mjpeg != null) {
                // Delta carries the wheel's direction and amount unchanged; turns with no stream
                // raise nothing.
                wheelEvent = new LWCamControl.WheelEventArgs {
                    Cam = this._mjpeg.Camera.Name,
                    Delta = e.Delta,
                };

                this.OnWheel(wheelEvent);
            }
        }
    }
}
