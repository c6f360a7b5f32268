/*
 * A user control with four properties, each of which stores its value in a backing field and
 * writes it straight into a named XAML element, so setting a property updates the display at once;
 * each getter returns the stored value, not what the element currently shows.
 */
namespace torlaNia
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;

    public partial class lwOverlay : UserControl
    {

        string _camname;
        public string Camname
        {
            get { return _camname; }
            set
            {
                _camname = value;
                this.lblCamname.Content = _camname;
            }
        }
        private ImageBrush _thumbbrush;
        public ImageBrush Thumbbrush
        {
            get { return _thumbbrush; }
            set
            {
                _thumbbrush = value;
                // A null brush leaves the ellipse with no fill.
                this.ellThumb.Fill = _thumbbrush;
            }
        }
        private string _recorded;
        public string Recorded
        {
            get { return _recorded; }
            set
            {
                _recorded = value;
                this.lblRecorded.Content = _recorded;
            }
        }
        private string _resolution;
        public string Resolution
        {
            get { return _resolution; }
            set
            {
                _resolution = value;
                this.lblResolution.Content = _resolution;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="lwOverlay"/> class.
        /// </summary>
        public lwOverlay()
        {
            // This builds the named elements that every property setter writes to, so it must run
            // first.
            this.InitializeComponent();
        }

    }

}
