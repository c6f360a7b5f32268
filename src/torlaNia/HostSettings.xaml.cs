/*
 * Dialog that edits one Hostlist.Host through dependency properties bound by the window's
 * controls. The constructor copies the host's fields into those properties. Save writes them back
 * into the same Host object and closes. Cancel closes without touching the host. RequireReconnect
 * is set true only on Save, so a caller that reads it after the dialog closes can tell a save from
 * a cancel or any other close.
 */
using System.Windows;
using System.Windows.Controls;
using torlaNia.Properties;
using go1984Mobile;

namespace torlaNia
{
    /// <summary>
    /// Interaction logic for HostSettings.xaml
    /// </summary>
    public partial class HostSettings : Window
    {
        /// <summary>
        /// Reference to the caller's Host; Save changes this object in place rather than returning
        /// a copy.
        /// </summary>
        private readonly Hostlist.Host editedHost;

        /// <summary>
        /// All properties are registered without metadata, so they start at their type defaults
        /// (false, null or 0) until the constructor assigns them.
        /// </summary>
        public static readonly DependencyProperty RequireReconnectProperty = DependencyProperty.Register("RequireReconnect", typeof (bool), typeof (HostSettings));
        public static readonly DependencyProperty HostProperty = DependencyProperty.Register("Host", typeof(string), typeof(HostSettings));
        public static readonly DependencyProperty HostNameProperty = DependencyProperty.Register("HostName", typeof(string), typeof(HostSettings));
        public static readonly DependencyProperty PortProperty = DependencyProperty.Register("Port", typeof(int), typeof(HostSettings));
        public static readonly DependencyProperty isSSLProperty = DependencyProperty.Register("isSSL", typeof(bool), typeof(HostSettings));
        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(string), typeof(HostSettings));
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(HostSettings));
        public static readonly DependencyProperty LiveQualityProperty = DependencyProperty.Register("LiveQuality", typeof(int), typeof(HostSettings));
        public static readonly DependencyProperty ThumbsQualityProperty = DependencyProperty.Register("ThumbsQuality", typeof(int), typeof(HostSettings));
        public static readonly DependencyProperty RecordingQualityProperty = DependencyProperty.Register("RecordingQuality", typeof(int), typeof(HostSettings));
        public bool RequireReconnect 
        { 
            get { return (bool)GetValue(RequireReconnectProperty); }
            set { SetValue(RequireReconnectProperty, value); }
        }

        public string Host
        {
            get { return (string)GetValue(HostProperty); }
            set { SetValue(HostProperty, value); }
        }
        public string HostName
        {
            get { return (string)GetValue(HostNameProperty); }
            set { SetValue(HostNameProperty, value); }
        }
        public int Port
        {
            get { return (int)GetValue(PortProperty); }
            set { SetValue(PortProperty, value); }
        }
        public bool isSSL
        {
            get { return (bool)GetValue(isSSLProperty); }
            set { SetValue(isSSLProperty, value); }
        }
        public string Username
        {
            get { return (string)GetValue(UsernameProperty); }
            set { SetValue(UsernameProperty, value); }
        }
        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }
        public int LiveQuality
        {
            get { return (int)GetValue(LiveQualityProperty); }
            set { SetValue(LiveQualityProperty, value); }
        }
        public int ThumbsQuality
        {
            get { return (int)GetValue(ThumbsQualityProperty); }
            set { SetValue(ThumbsQualityProperty, value); }
        }
        public int RecordingQuality
        {
            get { return (int)GetValue(RecordingQualityProperty); }
            set { SetValue(RecordingQualityProperty, value); }
        }

        /// <summary>
        /// EditMode locks the name box and starts at the host field; otherwise the name box gets
        /// focus with its text selected for overwriting.
        /// </summary>
        public HostSettings(Hostlist.Host host, bool EditMode)
        {
            InitializeComponent();
 
            editedHost = host;
            Host = host.Domain;
            Port = host.Port;
            Username = host.Username;
            Password = host.PasswordClear;
            LiveQuality = host.LiveQuality;
            ThumbsQuality = host.ThumbsQuality;
            RecordingQuality = host.RecordingQuality;

            // The password box is filled directly rather than through the Password property, and
            // Save reads it back from the box for the same reason.
            PasswordTextBox.Password = Password;
            isSSL = host.isSSL;
            HostName = host.Name;
            if (EditMode)
            {
                NameTextBox.IsEnabled = false;
                HostTextBox.Focus();
            }
            else
            {
                NameTextBox.Focus();
                NameTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Every edited field is copied back, including ones left unchanged, so the host always
        /// ends up matching the dialog.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            editedHost.Domain = Host;
            editedHost.Port = Port;
            editedHost.Username = Username;
            // Reads the box, not the Password property, which keeps only the value loaded in the
            // constructor.
            editedHost.PasswordClear = PasswordTextBox.Password;
            editedHost.LiveQuality = LiveQuality;
            editedHost.ThumbsQuality = ThumbsQuality;
            editedHost.RecordingQuality = RecordingQuality;
            editedHost.isSSL = isSSL;
            editedHost.Name = HostName;

            // Set before Close so the value is already in place for whoever reads it once the
            // window has closed.
            RequireReconnect = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the host exactly as it was passed in; nothing from the dialog is written
            // back.
            RequireReconnect = false;
            Close();
        }

        /// <summary>
        /// Shared focus handler; any sender that is not a TextBox is ignored.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t != null)
            {
                t.SelectAll();
            }
        }

    }
}
