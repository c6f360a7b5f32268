// PLACEHOLDER (skeleton): members throw until the WebClient issue writes them.
using System;
using System.Collections.Generic;
using System.Net;

namespace go1984Mobile
{
    public class WebClient
    {
        public enum StateConnection { Disconnected, Connecting, Connected, Disconnecting }
        public enum StateError { None, WrongVersion }

        public class license
        {
            public string Code { get; set; }
            public int Count { get; set; }

            [System.Security.SecuritySafeCritical]
            internal static System.Reflection.AssemblyName Ⴍ<T>(T assembly, int keyA, int keyB) where T: System.Reflection.Assembly =>
                assembly.GetName();
        }

        public WebClient(Log log, string host, int port, string username, string password, string clientName, bool isSSL)
        {
        }

        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool isSSL { get; set; }
        public bool WantDisconnect { get; set; }
        public string Session { get; private set; }
        public StateConnection ConnectionState { get; private set; }
        public List<Camera> CameraList { get; private set; }
        public List<IO> IOList { get; private set; }
        public license License { get; private set; }

        public event EventHandler ConnectedEvent;
        public event EventHandler DisconnectedEvent;
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateEvent;
        public event EventHandler<ErrorStateEventArgs> ErrorStateEvent;

        public void Connect() { throw new NotImplementedException(); }
        public void Disconnect() { throw new NotImplementedException(); }
        public void LogOff() { throw new NotImplementedException(); }
        public void GetIOList() { throw new NotImplementedException(); }
        public void ClearMJpegs() { throw new NotImplementedException(); }
        public void ReconnectMJpegs() { throw new NotImplementedException(); }
        public void AddMJpeg(MJpeg m) { throw new NotImplementedException(); }
        public void RemoveMJpeg(MJpeg m) { throw new NotImplementedException(); }
        public Camera FindCamera(string name) { throw new NotImplementedException(); }
        public HttpWebResponse Get(string relativeUrl) { throw new NotImplementedException(); }
        public void LogInfo(string line) { throw new NotImplementedException(); }
        public void LogError(string line) { throw new NotImplementedException(); }
    }
}
