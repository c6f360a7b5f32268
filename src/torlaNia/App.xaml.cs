#pragma warning disable 1591

namespace torlaNia {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        private bool isPlayerMode;

        private void App_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            try
            {
                System.Globalization.CultureInfo currentCulture = new System.Globalization.CultureInfo("en-US");

                string[] args = System.Environment.GetCommandLineArgs();
                if (args.Length > 2)
                {
                    string languageSwitch = args[1];
                    if (languageSwitch.ToLowerInvariant() =="-language")
                    {
                        try
                        {
                            currentCulture = new System.Globalization.CultureInfo(args[2]);
                        }
                        catch (System.Exception)
                        {
                        }                    
                    }
                }
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    if (arg.ToLowerInvariant() == "-mode_player")
                    {
                        isPlayerMode = true;
                        break;
                    }
                }

                System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture;
                if (!currentCulture.IsNeutralCulture)
                    System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
                if (isPlayerMode)
                    this.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
                else
                    this.StartupUri = new System.Uri("Window1.xaml", System.UriKind.Relative);
            }
            catch (System.Exception)
            {
            }
        }

        private void PART_Grip_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
                Kent.Boogaart.Windows.Controls.Resizer.ResizeCommand.Execute(sender as System.Windows.FrameworkElement, sender as System.Windows.FrameworkElement);
            else if (e.ClickCount == 2)
                Kent.Boogaart.Windows.Controls.Resizer.AutoSizeCommand.Execute(null, sender as System.Windows.FrameworkElement);
        }

        private void PART_Grip_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
                Kent.Boogaart.Windows.Controls.Resizer.EndResizeCommand.Execute(null, sender as System.Windows.FrameworkElement);
        }

        private void PART_Grip_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Kent.Boogaart.Windows.Controls.Resizer.ContinueResizeCommand.Execute(null, sender as System.Windows.FrameworkElement);
        }
    }
}

#pragma warning restore 1591
