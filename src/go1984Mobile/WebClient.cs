using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace go1984Mobile
{
    /// <summary>
    /// The connection to one video server. Connect logs on in a worker thread; while connected a
    /// polling thread checks that the server still answers. Events are raised on those threads,
    /// or on the caller's thread for Connect and Disconnect.
    /// </summary>
    public class WebClient
    {
        public enum StateConnection { Disconnected, Connecting, Connected, Disconnecting }
        public enum StateError { None, WrongVersion, LogonRefused }

        public class license
        {
            public string Code { get; set; }
            public int Count { get; set; }

            [System.Security.SecuritySafeCritical]
            internal static System.Reflection.AssemblyName Ⴍ<T>(T assembly, int keyA, int keyB) where T: System.Reflection.Assembly =>
                assembly.GetName();
        }

        // The server version this client speaks; any other gives StateError.WrongVersion.
        private const string ServerVersion = "1.0";
        private const int PollInterval = 5000;

        private torlaNia.SessionState _State;
        private readonly Log _Log;
        private readonly string _ClientName;
        private StateConnection _ConnectionState = StateConnection.Disconnected;
        private StateError _ErrorState = StateError.None;
        private readonly List<MJpeg> _MJpegs = new List<MJpeg>();

        public WebClient(Log log, string host, int port, string username, string password, string clientName, bool isSSL)
        {
            _Log = log;
            _ClientName = clientName;
            Host = host;
            Port = port;
            Username = username;
            Password = password;
            this.isSSL = isSSL;
            CameraList = new List<Camera>();
            IOList = new List<IO>();
            // No code until the server reports one, so the licence check skips this host.
            License = new license();
        }

        public string Host { get { return _State.Host; } set { _State.Host = value; } }
        public int Port { get { return _State.Port; } set { _State.Port = value; } }
        public string Username { get { return _State.UserName; } set { _State.UserName = value; } }
        public string Password { get { return _State.Password; } set { _State.Password = value; } }
        public bool isSSL { get; set; }
        /// <summary>
        /// Set when the user ends the connection; it is then not reported as lost.
        /// </summary>
        public bool WantDisconnect { get; set; }
        public string Session { get; private set; }
        public StateConnection ConnectionState { get { return _ConnectionState; } }
        public List<Camera> CameraList { get { return _State.Cameras; } private set { _State.Cameras = value; } }
        public List<IO> IOList { get { return _State.IOs; } private set { _State.IOs = value; } }
        public license License { get; private set; }

        public event EventHandler ConnectedEvent;
        public event EventHandler DisconnectedEvent
        {
            add { lock (this) _State.Disconnected += value; }
            remove { lock (this) _State.Disconnected -= value; }
        }
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateEvent
        {
            add { lock (this) _State.ConnectionStateChanged += value; }
            remove { lock (this) _State.ConnectionStateChanged -= value; }
        }
        public event EventHandler<ErrorStateEventArgs> ErrorStateEvent;

        /// <summary>
        /// Returns at once; the worker thread logs on. Does nothing while a connection runs.
        /// </summary>
        public void Connect()
        {
            Thread worker = new Thread(Work);
            worker.IsBackground = true;
            lock (this)
            {
                if (_State.IsRunning || _State.IsStopping)
                    return;
                WantDisconnect = false;
                _State.IsRunning = true;
                _State.WorkerThread = worker;
            }
            SetConnectionState(StateConnection.Connecting);
            worker.Start();
        }

        /// <summary>
        /// Ends the connection without waiting for its threads; they see it and stop.
        /// </summary>
        public void Disconnect()
        {
            End(null);
        }

        /// <summary>
        /// Tells the server the session ends. A failure is only logged.
        /// </summary>
        public void LogOff()
        {
            if (Session == null)
                return;
            try
            {
                using (HttpWebResponse response = Get("/services/logoff?session=" + Session))
                {
                    response.Close();
                }
            }
            catch (Exception e)
            {
                LogError("WebClient.LogOff: " + e.Message);
            }
            Session = null;
        }

        /// <summary>
        /// Reads the I/O list again. On failure the old list stays and the error is logged.
        /// </summary>
        public void GetIOList()
        {
            try
            {
                List<IO> ios = new List<IO>();
                foreach (KeyValuePair<string, string> io in GetPairs("/services/io/list"))
                    ios.Add(new IO(io.Key, io.Value == "1"));
                IOList = ios;
            }
            catch (Exception e)
            {
                LogError("WebClient.GetIOList: " + e.Message);
            }
        }

        /// <summary>
        /// Shuts down every stream of this client and forgets them.
        /// </summary>
        public void ClearMJpegs()
        {
            lock (_MJpegs)
            {
                foreach (MJpeg m in _MJpegs)
                    m.ShutDown = true;
                _MJpegs.Clear();
            }
        }

        /// <summary>
        /// Each stream reopens, picking up the current Config.Data.Mode.
        /// </summary>
        public void ReconnectMJpegs()
        {
            lock (_MJpegs)
            {
                foreach (MJpeg m in _MJpegs)
                    m.NeedReconnect = true;
            }
        }

        public void AddMJpeg(MJpeg m)
        {
            lock (_MJpegs)
            {
                if (!_MJpegs.Contains(m))
                    _MJpegs.Add(m);
            }
        }

        public void RemoveMJpeg(MJpeg m)
        {
            lock (_MJpegs)
            {
                _MJpegs.Remove(m);
            }
        }

        /// <summary>
        /// Returns null if the server has no camera of that name.
        /// </summary>
        public Camera FindCamera(string name)
        {
            foreach (Camera camera in CameraList)
            {
                if (camera.Name == name)
                    return camera;
            }
            return null;
        }

        /// <summary>
        /// One GET of a path on the server. The credentials go with every request, so no logon is
        /// needed first. A refused or failed request throws.
        /// </summary>
        public HttpWebResponse Get(string relativeUrl)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create((isSSL ? "https://" : "http://") + Host + ":" + Port + relativeUrl);
            request.Timeout = Config.Data.Timeout;
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Username + ":" + Password));
            // Every live stream keeps a connection open, more than the default two per server.
            request.ServicePoint.ConnectionLimit = 100;
            return (HttpWebResponse)request.GetResponse();
        }

        public void LogInfo(string line)
        {
            _Log.WritelnInfo(line);
        }

        public void LogError(string line)
        {
            _Log.WritelnError(line);
        }

        // Logs on, reads the lists and becomes Connected; any failure ends the attempt.
        private void Work()
        {
            Thread self = Thread.CurrentThread;
            try
            {
                string version = null;
                license lic = new license();
                foreach (KeyValuePair<string, string> pair in GetPairs("/services/logon?client=" + Uri.EscapeDataString(_ClientName)))
                {
                    if (pair.Key == "session") Session = pair.Value;
                    if (pair.Key == "version") version = pair.Value;
                    if (pair.Key == "server") _State.ServerName = pair.Value;
                    if (pair.Key == "license") lic.Code = pair.Value;
                    if (pair.Key == "seats") lic.Count = int.Parse(pair.Value);
                }
                License = lic;
                if (version != ServerVersion)
                {
                    SetErrorState(StateError.WrongVersion);
                    throw new InvalidDataException("server version " + version);
                }

                List<Camera> cameras = new List<Camera>();
                foreach (KeyValuePair<string, string> pair in GetPairs("/services/cameralist"))
                {
                    Camera camera = new Camera(pair.Key, this);
                    camera.IsPtz = pair.Value == "1";
                    cameras.Add(camera);
                }
                cameras.Sort(new AscendingCameraComparer());
                GetIOList();

                Thread polling = new Thread(Poll);
                polling.IsBackground = true;
                lock (this)
                {
                    // Disconnect was called meanwhile.
                    if (_State.WorkerThread != self)
                        return;
                    CameraList = cameras;
                    _State.IsConnected = true;
                    _State.PollingThread = polling;
                }
                polling.Start();
                LogInfo("WebClient connected to " + _State.ServerName);
                SetErrorState(StateError.None);
                SetConnectionState(StateConnection.Connected);
                if (ConnectedEvent != null)
                    ConnectedEvent(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                HttpWebResponse response = e is WebException ? (e as WebException).Response as HttpWebResponse : null;
                if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                    SetErrorState(StateError.LogonRefused);
                LogError("WebClient.Connect: " + e.Message);
                End(self);
            }
        }

        // Asks the server every PollInterval whether the session lives; no answer disconnects.
        private void Poll()
        {
            Thread self = Thread.CurrentThread;
            while (true)
            {
                lock (this)
                {
                    Monitor.Wait(this, PollInterval);
                    if (_State.PollingThread != self)
                        return;
                }
                try
                {
                    using (HttpWebResponse response = Get("/services/alive?session=" + Session))
                    {
                        response.Close();
                    }
                }
                catch (Exception e)
                {
                    LogError("WebClient.Poll: " + e.Message);
                    End(self);
                    return;
                }
            }
        }

        // Ends the connection. A worker or polling thread passes itself and so ends only its own
        // connection; Disconnect passes null.
        private void End(Thread owner)
        {
            bool wasConnected;
            lock (this)
            {
                if (!_State.IsRunning)
                    return;
                if (owner != null && owner != _State.WorkerThread && owner != _State.PollingThread)
                    return;
                wasConnected = _State.IsConnected;
                _State.IsRunning = false;
                _State.IsConnected = false;
                _State.IsStopping = true;
                _State.WorkerThread = null;
                _State.PollingThread = null;
                Monitor.PulseAll(this);
            }
            SetConnectionState(StateConnection.Disconnecting);
            SetConnectionState(StateConnection.Disconnected);
            EventHandler disconnected;
            lock (this)
            {
                _State.IsStopping = false;
                disconnected = _State.Disconnected;
            }
            // Only a lost connection is reported; Window1 reconnects on it.
            if (wasConnected && !WantDisconnect && disconnected != null)
                disconnected(this, EventArgs.Empty);
        }

        private void SetConnectionState(StateConnection state)
        {
            StateConnection old;
            EventHandler<ConnectionStateEventArgs> handler;
            lock (this)
            {
                old = _ConnectionState;
                if (old == state)
                    return;
                _ConnectionState = state;
                handler = _State.ConnectionStateChanged;
            }
            if (handler != null)
                handler(this, new ConnectionStateEventArgs(old, state));
        }

        private void SetErrorState(StateError state)
        {
            StateError old = _ErrorState;
            if (old == state)
                return;
            _ErrorState = state;
            if (ErrorStateEvent != null)
                ErrorStateEvent(this, new ErrorStateEventArgs(old, state));
        }

        // The server answers lists as lines "name;value"; the name may hold ';' itself.
        private List<KeyValuePair<string, string>> GetPairs(string relativeUrl)
        {
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            using (HttpWebResponse response = Get(relativeUrl))
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int i = line.LastIndexOf(';');
                    if (i > 0)
                        pairs.Add(new KeyValuePair<string, string>(line.Substring(0, i), line.Substring(i + 1)));
                }
            }
            return pairs;
        }
    }
}
