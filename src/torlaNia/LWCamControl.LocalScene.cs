/*
 * Plays back a recorded scene and exports scenes to AVI. PlayLocalScene loads the scene and starts
 * a dispatcher timer. Each tick decodes the next JPEG into bitmapBytes and hands it to DrawImage,
 * which writes the image index back into RecordingControl.ProgressValue; that value is the cursor
 * the next tick advances from. Export takes one of two paths. If no local scene is loaded, the
 * scene file is downloaded from the server the stream comes from. Otherwise the loaded scene is
 * written as an AVI with a frame rate estimated from its timestamps.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.ComponentModel;
using Wpf_Ijl;
using go1984Mobile;
using System.IO;
using Microsoft.Win32;
using System.Windows.Input;



namespace torlaNia
{
	public partial class LWCamControl : UserControl, IDisposable
	{			

		//für scene-exporting
		private void saveAVIToDisk()
		{
			SaveFileDialog sfd = new SaveFileDialog();
			sfd.DefaultExt = ".avi";
			sfd.Filter = "AVI-File (.avi)|*.avi";
			// A null scene means nothing is playing locally, so the name comes from the stream's
			// scene file.
			if (scene == null)
				sfd.FileName = System.IO.Path.GetFileNameWithoutExtension(Mjpeg.SceneFile);
			else
				sfd.FileName = System.IO.Path.GetFileNameWithoutExtension(scene.SceneFilename);

			if (sfd.ShowDialog() == true)
			{
				if (scene == null)
				{
					try
					{
						string DownloadFrom;

						if (wc.isSSL)
							DownloadFrom = "https://" + wc.Host + ":" + wc.Port + "/" + wc.Session;
						else
							DownloadFrom = "http://" + wc.Host + ":" + wc.Port + "/" + wc.Session;

						DownloadFrom = DownloadFrom + "/" + Mjpeg.Camera.Name;
						DownloadFrom = DownloadFrom + "/" + Mjpeg.SceneFile;

						System.Uri SceneDesiredURL = new System.Uri(DownloadFrom);


						System.Net.WebClient myWebClient = new System.Net.WebClient();
						// The download runs in the background. The completed handler re-enables
						// the export button and shows any error.
						myWebClient.DownloadFileAsync(SceneDesiredURL, sfd.FileName);
						myWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(myWebClient_DownloadFileCompleted);
						
						// Together with the disabled button, this blocks a second export until the
						// download ends.
						isExportingAVI = true;
						RecordingControl.AVIExportButton.IsEnabled = false;
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message, "Exporting ", MessageBoxButton.OK);
					}
				}
				else
				{
					// The rate comes from the timestamps of frame 0 and of frame min(10, Count-1).
					// For example, 10 frames spanning 2000 ms give 200 ms per frame, which is 5
					// fps. A single-image scene gives offset 0, which yields NaN and falls back to
					// 10 fps.
					int StartOffsetForExport = Math.Min(10, scene.Count - 1);
					using (MemoryStream FirstStream = scene.GetJpg(0))
					{
						using (MemoryStream SecondStream = scene.GetJpg(StartOffsetForExport))
						{
							GoJpeg FirstJpeg = new GoJpeg(string.Empty);
							FirstJpeg.LoadFromStream(FirstStream);
							GoJpeg SecondJpeg = new GoJpeg(string.Empty);
							SecondJpeg.LoadFromStream(SecondStream);


							DateTime TimeFirst = FirstJpeg.TimeStamp;
							DateTime TimeSecond = SecondJpeg.TimeStamp;

                            double FPS = 1000 / ((TimeSecond - TimeFirst).TotalMilliseconds / StartOffsetForExport);

							int width;
							int height;
							GetImageSize(FirstJpeg.JpegBytes, out width, out height);
							// Frames without timestamps give no usable rate; they are written at 10 fps.
							scene.ExportToAvi(sfd.FileName, width, height, FPS > 0 && !double.IsInfinity(FPS) ? FPS : 10d);
						}
					}

				}
			}
		}

		 /// <summary>
		 /// This runs when the download succeeds, fails or is cancelled.
		 /// </summary>
		 void myWebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			isExportingAVI = false;
            RecordingControl.AVIExportButton.IsEnabled = true;
			if (e.Error != null)
				MessageBox.Show(e.Error.Message, "Exporting ", MessageBoxButton.OK);
		}





		internal void StopPlayingLocalScene()
		{
			RecordingControl.IsPlaying = false;

			if (null != NextJpegTimer)
			{
				NextJpegTimer.Stop();
			}
		}

		internal void PlayLocalScene(int StartImage)
		{
			Window1.Mode = ApplicationMode.LocalRecording;

			// Stopping first keeps an earlier timer from ticking alongside the new one.
			StopPlayingLocalScene();

			scene = new Scene(SceneFile);

			// ProgressMax is the last index, not the count.
			RecordingControl.ProgressMax = scene.Count - 1;

			// StartImage itself is not drawn here. The first tick draws StartImage+1.
			RecordingControl.ProgressValue = StartImage;
			RecordingControl.IsPlaying = true;

			NextJpegTimer = new DispatcherTimer();
			// Multiplying by 86,400,000 treats Pause as a fraction of a day, so a Pause of
			// 1/864000 gives 100 ms.
			NextJpegTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(scene.ImageDirectory[0].Pause * 24 * 60 * 60 * 1000));
			NextJpegTimer.Tick += new EventHandler(NextJpegTimer_Tick);

			NextJpegTimer.IsEnabled = true;
		}

		void NextJpegTimer_Tick(object sender, EventArgs e)
		{
			// This is integer division, so a PlaySpeed of 250 gives 2 and halves every pause.
			int PlaySpeedMultiplicator = (RecordingControl.PlaySpeed / 100);
			int CurrentSceneOffset = RecordingControl.ProgressValue + 1;
			// Past the last image the timer is disabled, and the last frame stays shown.
			if (CurrentSceneOffset >= scene.Count)
			{
				NextJpegTimer.IsEnabled = false;
				return;
			}

			DrawImageFromLocalScene(CurrentSceneOffset);

			if (CurrentSceneOffset < scene.ImageDirectory.Count)
			{
				// The next interval is the pause stored with the image just drawn, divided by the
				// speed factor.
				NextJpegTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(scene.ImageDirectory[CurrentSceneOffset].Pause * 24 * 60 * 60 * 1000 / PlaySpeedMultiplicator));
			}

		}

		void DrawImageFromLocalScene(int NextImage)
		{
			using (MemoryStream ms = scene.GetJpg(NextImage))
			{
				GoJpeg jpeg = new GoJpeg(string.Empty);
				jpeg.LoadFromStream(ms);

				int width, height;
				GetImageSize(jpeg.JpegBytes, out width, out height);
				IJLDecompress(jpeg.JpegBytes);

				// Passing NextImage as the index makes DrawImage set ProgressValue to it, which
				// moves the playback cursor forward.
				DrawImage(new MJpeg.NewImageEventArgs(null, jpeg, bitmapBytes, NextImage, scene.Count - 1, Properties.Resources.ResourceNames.SceneTimeStamp, Properties.Resources.ResourceNames.SystemTimeStamp, width, height));
			}
		}

		private string GetIjlErrorString(Wpf_Ijl.Weldavia.Ipp.ijl.IJLERR err)
		{
			// The error text is a localized prefix followed by the library's zero-terminated
			// message, read one byte at a time, with each byte taken as one char.
			string str = Properties.Resources.ResourceNames.HalfTextLocalized;
			unsafe
			{
				byte* c = Wpf_Ijl.Weldavia.Ipp.ijl.ijlErrorStr(err);
				while (true)
				{
					if (*c != '\0')
						str += "" + (char)(*c);
					else
						break;
					c++;
				}
			}
			return str;
		}



	}
}
