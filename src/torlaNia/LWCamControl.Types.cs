/*
 * Adds nested types to the partial user control: a two-value direction enum, event argument
 * classes where two carry a Cam string, and a private struct pairing a section count with four
 * storyboards.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for LWCamControl.xaml
    /// </summary>
    public partial class LWCamControl : System.Windows.Controls.UserControl, IDisposable
    {

        #region custom event arguments

        public enum SceneDirection
        {
            Next, Previous,
        }

        public class MainCameraEventArgs : EventArgs { public String Cam { get; set; } }
        public partial class DeleteEventArgs : EventArgs { }
        public class LayoutChangedEventArgs : EventArgs { public String Cam { get; set; } }

        #endregion

        /// <summary>
        /// Being a struct, copies keep separate section counts but share the same Storyboard
        /// objects by reference; default instances hold null storyboards.
        /// </summary>
        private struct SectionStoryboard
        {
            public Int32 sections;
            public Storyboard storyboard1;
            public Storyboard storyboard2;
            public Storyboard storyboard3;
            public Storyboard storyboard4;            
        }

    }
}
