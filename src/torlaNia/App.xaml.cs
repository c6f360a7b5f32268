#pragma warning disable 1591

namespace torlaNia {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        private bool _contentLoaded;

        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            this.Startup += new System.Windows.StartupEventHandler(this.App_Startup);
            System.Uri resourceLocator = new System.Uri("/torlaNia;component/app.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocator);
        }
        
        [System.STAThreadAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Security.SecuritySafeCritical]
        public static void Main() {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

        private bool isPlayerMode;

        private void App_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            try
            {
                System.Globalization.CultureInfo currentCulture = new System.Globalization.CultureInfo("en-US");

                string[] args = System.Environment.GetCommandLineArgs();
                if (args.Length > 1)
                {
                    string language = args[1];
                    if (language.ToLowerInvariant() =="-language")
                    {
                        try
                        {
                            currentCulture = new System.Globalization.CultureInfo(language);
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
                    this.StartupUri = new System.Uri("Player.xaml", System.UriKind.Relative);
                else
                    this.StartupUri = new System.Uri("PlayerSmall.xaml", System.UriKind.Relative);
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

        private void PART_Grip_MouseMove(object sender)
        {
            Kent.Boogaart.Windows.Controls.Resizer.ContinueResizeCommand.Execute(null, sender as System.Windows.FrameworkElement);
        }
    }
}

#pragma warning restore 1591
