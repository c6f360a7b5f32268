/*
 * Nested in LWCamControl, PrevNextSceneEventArgs carries one SceneDirection value through a
 * read-write property, while WheelEventArgs carries no data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LorsaLor;

using torlaNia.Properties;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for LWCamControl.xaml
    /// </summary>
    public partial class LWCamControl : System.Windows.Controls.UserControl
    {
        public partial class PrevNextSceneEventArgs : EventArgs
        {
            /// <summary>
            /// Holds the default SceneDirection value until the setter assigns one.
            /// </summary>
            private SceneDirection scenedirection;

            public SceneDirection Scenedirection
            {
                get { return scenedirection; }
                // The setter does no checking, so any value is stored.
                set { scenedirection = value; }
            }

        }

        public partial class WheelEventArgs : EventArgs { }
    }
}
