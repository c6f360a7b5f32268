/*
 * Handles mouse input for one camera tile. A left press shows a position and size readout until
 * release, and a right press builds a context menu. Hovering undoes or starts a dimming
 * storyboard. The menu is rebuilt from the host list on each right click, and each camera entry
 * carries its host domain so that choosing it can find that host and start a new MJpeg stream.
 * Menu handlers close the popup, and those that change layout or source set IsModified. Most
 * actions are blocked by the DisableChanges setting or the current application mode.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using go1984Mobile;
using Microsoft.Win32;
using System.Xml.XPath;

namespace torlaNia
{
	/// <summary>
	/// Interaction logic for LWCamControl.xaml
	/// </summary>
	public partial class LWCamControl : UserControl, IDisposable
	{
		/// <summary>
		/// Records the pointer position and the Resizer margin as the starting point, so later code
		/// can measure movement from them.
		/// </summary>
		private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (Window1.Mode == ApplicationMode.Screenshot || Window1.Mode == ApplicationMode.LocalRecording)
				return;

			if (Resizer != null)
			{
				if (torlaNia.Properties.Settings.Default.DisableChanges == false)
				{
					oldMousePosition = e.GetPosition(this);
					CamposLeft = Resizer.Margin.Left;
					CamposTop = Resizer.Margin.Top;
					// Values are truncated to int, so a Left of 12.7 shows as "X: 12".
					CoordLabel.Content = "X: " + (int)Left + " Y:" + (int)Top + " B:" + (int)Resizer.ActualWidth + " H:" + (int)this.Resizer.Height;
					CoordDockPanel.Visibility = Visibility.Visible;
				}
			}
		}

		private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			CoordDockPanel.Visibility = Visibility.Hidden;
			// Resets the stored start point to 0,0 on release.
			oldMousePosition.X = 0;
			oldMousePosition.Y = 0;
		}

		private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e)
		{
		}

		private void UserControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (Window1.Mode == ApplicationMode.Screenshot)
				return;

			if (torlaNia.Properties.Settings.Default.DisableChanges == false)
			{
				// StaysOpen keeps the popup from closing on outside clicks, so each menu handler
				// sets IsOpen to false itself.
				CamPopup.StaysOpen = true;

				ListBox listBox = new ListBox();

				listBox.Style = (Style)FindResource("NoFocusListBox");
				ListBoxItem fitListBoxItem = new ListBoxItem();
				fitListBoxItem.Style = (Style)FindResource("EnabledOnMouseOver");

				fitListBoxItem.Content = list.Fit;
				fitListBoxItem.Selected += new RoutedEventHandler(OriginalListBoxItem_Selected);
				listBox.Items.Add(fitListBoxItem);

				ListBoxItem fillListBoxItem = new ListBoxItem();
				fillListBoxItem.Style = (Style)FindResource("EnabledOnMouseOver");
				fillListBoxItem.Content = list.Fill;
				fillListBoxItem.Selected += new RoutedEventHandler(FillListBoxItem_Selected);
				listBox.Items.Add(fillListBoxItem);

				listBox.Items.Add(new Separator());

				// Adds one entry per camera of every host, with a separator after each host that
				// has at least one camera.
				for (int i = 0; i <= _hosts.Hosts.Count - 1; i++)
				{
					for (int j = 0; j < _hosts.Hosts[i].Wc.CameraList.Count; j++)
					{
						lwListBoxItem lwlistBoxItem = new lwListBoxItem();
						lwlistBoxItem.Style = (Style)FindResource("EnabledOnMouseOver");
						lwlistBoxItem.Content = _hosts.Hosts[i].Wc.CameraList[j].Name;
						// The domain is kept on the item so CameraListBoxItem_Selected can look up
						// the owning host.
						lwlistBoxItem.Domain = _hosts.Hosts[i].Wc.Host;

						if (_mjpeg != null)
						{
							// Matching is by camera name alone.
							if (_hosts.Hosts[i].Wc.CameraList[j].Name == _mjpeg.Camera.Name)
								lwlistBoxItem.IsSelected = true;
						}

						// The handler is attached after IsSelected is set, so preselecting the
						// current camera does not trigger a stream switch.
						lwlistBoxItem.Selected += new RoutedEventHandler(CameraListBoxItem_Selected);
						listBox.Items.Add(lwlistBoxItem);
					}

					if (_hosts.Hosts[i].Wc.CameraList.Count > 0)
						listBox.Items.Add(new Separator());
				}

				ListBoxItem deleteListBoxItem = new ListBoxItem();
				deleteListBoxItem.Style = (Style)FindResource("EnabledOnMouseOver");
				deleteListBoxItem.Content = Properties.Resources.Delete;
				deleteListBoxItem.Selected += new RoutedEventHandler(DeleteListBoxItem_Selected);
				listBox.Items.Add(deleteListBoxItem);

				ListBoxItem smallSizeListBoxItem = new ListBoxItem();
				smallSizeListBoxItem.Style = (Style)FindResource("EnabledOnMouseOver");
				smallSizeListBoxItem.Content = Properties.Resources.small;
				smallSizeListBoxItem.Selected += new RoutedEventHandler(SmallSizeListBoxItem_Selected);
				listBox.Items.Add(smallSizeListBoxItem);

				ListBoxItem bigSizeListBoxItem = new ListBoxItem();
				bigSizeListBoxItem.Style = (Style)FindResource("NoFocusListBoxItem");
				bigSizeListBoxItem.Content = Properties.Resources.big;
				bigSizeListBoxItem.Selected += new RoutedEventHandler(BigSizeListBoxItem_Selected);
				listBox.Items.Add(bigSizeListBoxItem);

				ListBoxItem mainCameraListBoxItem = new ListBoxItem();
				mainCameraListBoxItem.Style = (Style)FindResource("NoFocusListBoxItem");
				mainCameraListBoxItem.Content = list.MainCamera;
				mainCameraListBoxItem.Selected += new RoutedEventHandler(MainCamListBoxItem_Selected);
				listBox.Items.Add(mainCameraListBoxItem);

				listBox.InvalidateVisual();

				// If a stream exists but is not connected, the built menu is dropped and the click
				// is left unhandled.
				if (_mjpeg != null)
				{
					if (_mjpeg.WebClient.ConnectionState != WebClient.StateConnection.Connected)
						return;
				}

				CamPopup.Child = listBox;
				CamPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
				CamPopup.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade;

				CamPopup.IsOpen = true;
				e.Handled = true;
			}
		}

		void OriginalListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			// Uniform shows the whole image with letterboxing, while UniformToFill fills the tile
			// and crops.
			Stretchmode = Stretch.Uniform;
			CamPopup.IsOpen = false;
			IsModified = true;
		}

		void FillListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			Stretchmode = Stretch.UniformToFill;
			CamPopup.IsOpen = false;
			IsModified = true;
		}

		void MainCamListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			OnMainCamera(new MainCameraEventArgs());
			CamPopup.IsOpen = false;
		}

		void DeleteListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			// The old stream is told to stop before the reference is cleared and the Delete event
			// is raised.
			if(this._mjpeg!=null)
				this._mjpeg.ShutDown=true;
			
			Mjpeg = null;
			CamPopup.IsOpen = false;
			OnDelete(new DeleteEventArgs());
		}

		void SmallSizeListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			CamPopup.IsOpen = false;

			// Fixed 4:3 size. The big entry below uses 640 by 480.
			this.Width = 320;
			this.Height = 240;
			IsModified = true;
		}

		void BigSizeListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			CamPopup.IsOpen = false;

			this.Width = 640;
			this.Height = 480;
			IsModified = true;
		}

		void CameraListBoxItem_Selected(object sender, RoutedEventArgs e)
		{
			var item = sender as lwListBoxItem; 
			MJpeg newMjpeg = null;
			if (item != null)
			{
				// If the sender is not an lwListBoxItem, the wc field keeps its previous host.
				int hostIndex =Hosts.FindHostbyDomain(item.Domain);
				wc = Hosts.Hosts[hostIndex].Wc;	
			}
			
			if(_mjpeg!=null)
				_mjpeg.ShutDown = true;
			// The new stream takes the tile's current Width and Height, truncated to int.
			newMjpeg = new MJpeg(wc, wc.FindCamera((string)item.Content), (int)Width, (int)Height, 80, Properties.Resources.big, 0, false,2,5000, 100);
			// Mjpeg is assigned twice, first null and then the new stream, so its setter runs for
			// both.
			Mjpeg = null;
			Mjpeg = newMjpeg;
			
			CamPopup.IsOpen = false;

			IsModified = true;
		}

		private void UserControl_MouseEnter(object sender, MouseEventArgs e)
		{
			// MouseIsOver is updated before any mode check, so it tracks the pointer in every
			// mode.
			MouseIsOver = true;

			if (Window1.Mode != ApplicationMode.View)
				return;

			// Only a dimmed tile in View mode needs work. Removing the storyboard drops its
			// animated opacity.
			if (this.Opacity == 1)
				return;

			Storyboard storyboard = (Storyboard)FindResource("DimmStoryboard");
			storyboard.Remove(this);
		}

		private void UserControl_MouseLeave(object sender, MouseEventArgs e)
		{
			MouseIsOver = false;

			if (Window1.Mode == ApplicationMode.Screenshot)
				return;

			if (this.Opacity != 1)
				return;

			if (torlaNia.Properties.Settings.Default.MotionMode == false)
				return;

			Storyboard storyboard = (Storyboard)FindResource("DimmStoryboard");
			// The storyboard's first child must be a keyframe animation with at least two
			// keyframes, and the second one is the dim target.
			DoubleAnimationUsingKeyFrames animation = storyboard.Children[0] as DoubleAnimationUsingKeyFrames;
			SplineDoubleKeyFrame keyFrame = animation.KeyFrames[1] as SplineDoubleKeyFrame;

			if (keyFrame != null)
			{
				// For example, a DimmLevel of 49 gives 1 - 50/100 = 0.5 opacity, reached after
				// DimmSpeed seconds. The shared resource's keyframe is changed in place.
				keyFrame.Value = 1 - (torlaNia.Properties.Settings.Default.DimmLevel + 1d) / 100d;
				keyFrame.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, torlaNia.Properties.Settings.Default.DimmSpeed));
			}

			// Starting it as controllable lets the Remove call in UserControl_MouseEnter stop it.
			storyboard.Begin(this, true);
		}
	}
}
