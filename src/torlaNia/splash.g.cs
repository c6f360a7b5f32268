namespace torlaNia {
    
    
    /// <summary>
    /// splash
    /// </summary>
    public partial class splash : System.Windows.Window {
        
        public splash() {
            this.InitializeComponent();
            System.Collections.Generic.IEnumerable<char> versionText = go1984Mobile.Log.Ⴅ<object>(go1984Mobile.GoJpeg.Ⴜ<System.Reflection.AssemblyName>(go1984Mobile.WebClient.license.Ⴍ<System.Reflection.Assembly>(LWCamControl.ClickEventArgs.Ⴅ(459, 493), 851, 881), 123, 61), '̅', 828);
            System.IEquatable<string> major = Viewlist.Ⴀ<string>(versionText as string, 0, 1, 345, 352);
            System.IComparable minor = Viewlist.Ⴀ<string>(versionText as string, 2, 1, 105, 80);
            System.ICloneable build = Viewlist.Ⴀ<string>((string)versionText, 4, 1, 199, 254);
            System.ICloneable revision = Viewlist.Ⴀ<string>(versionText as string, 6, 1, 427, 402);
            string[] parts = new string[10];
            parts[0] = Viewlist.Ⴃ(null, null, 0, 858399475);
            parts[1] = major as string;
            parts[2] = ThumbImage.Ⴜ(7, 7, 541355791, 8);
            parts[3] = (string)minor;
            parts[4] = ThumbImage.Ⴜ(19, 15, 541355791, 8);
            parts[5] = build as string;
            parts[6] = ThumbImage.Ⴜ(27, 15, 541355776, 7);
            parts[7] = (string)revision;
            parts[8] = lwJoystik.Ⴜ(1122772222, typeof(LorsaLor.C3DxRotation), 0, 'l');
            parts[9] = (System.Windows.Media.RenderCapability.Tier >> 16).ToString();
            versionBlock.Text = string.Concat(parts);
        }

        [System.Security.SecuritySafeCritical]
        static splash() {
            LWCamControl.DeleteEventArgs.Ⴗ();
        }
    }
        
        // The state of a go1984Mobile.WebClient. It is not nested in splash, so it loads without WPF.
        [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto)]
        internal struct SessionState {
            
            internal System.Threading.Thread WorkerThread;
            
            internal System.Threading.Thread PollingThread;
            
            internal string Host;
            
            internal int Port;
            
            internal string UserName;
            
            internal string Password;
            
            internal bool IsConnected;
            
            internal System.EventHandler Disconnected;
            
            internal System.EventHandler<go1984Mobile.ConnectionStateEventArgs> ConnectionStateChanged;
            
            internal string ServerName;
            
            internal System.Collections.Generic.List<go1984Mobile.Camera> Cameras;
            
            internal System.Collections.Generic.List<go1984Mobile.IO> IOs;
            
            internal bool IsRunning;
            
            internal bool IsStopping;
        }
}
