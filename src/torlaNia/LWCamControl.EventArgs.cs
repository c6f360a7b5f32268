/*
 * Declares event argument types nested in LWCamControl for new images, camera errors and wheel
 * input, plus a list box item that carries an extra Domain string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using torlaNia.Properties;
using System.Xml.Schema;
using go1984Mobile;
using Microsoft.Win32;
using LorsaLor;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for LWCamControl.xaml
    /// </summary>
    public partial class LWCamControl : UserControl, IDisposable
    {
		private sealed class lwListBoxItem : ListBoxItem
		{
			public string Domain { get; set; }
		}

		/// <summary>
		/// Carries no data, so handlers learn only that the event happened.
		/// </summary>
		public class NewImageEventArgs : EventArgs
		{

		}

		public class CameraErrorEventArgs : EventArgs
		{
            /// <summary>
            /// Copies the three arguments into settable properties, so handlers receive the client,
            /// camera name and mode together.
            /// </summary>
            public CameraErrorEventArgs(WebClient wc, string CameraName, MJpeg.ModeAlive Mode)
			{
				WC = wc;
				Camera = CameraName;
				this.Mode = Mode;
            }
            public MJpeg.ModeAlive Mode { get; set; }
            public WebClient WC { get; set; }
            public string Camera { get; set; }
        }

		public partial class WheelEventArgs : EventArgs
		{
			public string Cam { get; set; }
			public int Delta { get; set; }
		}
	}
}
