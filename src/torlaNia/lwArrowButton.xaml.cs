/*
 * Code-behind for a WPF user control; the constructor only loads the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Timers;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for lwArrowButton.xaml
    /// </summary>
    public partial class lwArrowButton : UserControl
    {
        public lwArrowButton()
        {
            // Builds the XAML-declared content; skipping this call leaves the control empty.
            this.InitializeComponent();
        }
    }
}
