/*
 * Animates a connection indicator by stepping through five XAML storyboards as State goes from 1
 * to 5. The constructor looks up each storyboard by resource key, and the State setter starts one
 * of them and removes the one the previous step started. Setting 5 resets the stored state to 0.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for lwConnectionIndicator.xaml
    /// </summary>
    public partial class lwConnectionIndicator : UserControl
    {
        #region Variablen
        Storyboard sb_slow;
        Storyboard sb_normal;
        Storyboard sb_fast;
        Storyboard sb_show;
        Storyboard sb_hide;
        #endregion
        #region Properties
        private int _State;
        
        public int State
        {
            get { return _State; }
            // Each step starts its storyboard as controllable, which Remove needs later, and
            // clears the previous step's one. So after 1, 2, 3 only FastWarning still runs. Values
            // outside 1 to 5 are stored but change no animation.
            set
            {
                _State = value;
                switch (_State)
                {
                    case 1:
                        sb_slow.Begin(this, true);
                        sb_hide.Remove(this);
                        break;
                    case 2:
                        sb_normal.Begin(this, true);
                        sb_slow.Remove(this);
                        break;
                    case 3:
                        sb_fast.Begin(this, true);
                        sb_normal.Remove(this);
                        break;
                    case 4:
                        sb_show.Begin(this, true);
                        sb_fast.Remove(this);
                        break;
                    case 5:
                        sb_hide.Begin(this, true);
                        sb_show.Remove(this);
                        // Reading State after setting 5 returns 0, so a caller counting up can
                        // restart at 1, whose case removes Hide.
                        _State = 0;
                        break;

                }
            }
        }
        #endregion
        public lwConnectionIndicator()
        {
            InitializeComponent();
            // Resources come from the XAML loaded by InitializeComponent, so these lookups must
            // follow it; FindResource throws on an unknown key.
            sb_slow = this.FindResource("SlowWarning") as Storyboard;

            sb_normal = this.FindResource("NormalWarning") as Storyboard;

            sb_fast = this.FindResource("FastWarning") as Storyboard;

            sb_show = this.FindResource("Show") as System.Windows.Media.Animation.Storyboard;

            sb_hide = this.FindResource("Hide") as Storyboard;
            
        }
    }
}
