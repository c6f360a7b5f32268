/*
 * Runs WebClient and Recording against a camera server process that each test starts on a free
 * loopback port, with a temporary folder of day folders, scene files and an I/O list. Replies and
 * connection events arrive on other threads, so WaitFor polls for them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using go1984Mobile;
using Xunit;

namespace torlaNia.Tests
{
    // Starts the camera-server stand-in (stubs/CameraServer) on a free loopback port with a
    // temporary data folder.
    sealed class CameraServer : IDisposable
    {
        public readonly string Data = Directory.CreateTempSubdirectory("camserver").FullName;
        public readonly int Port;
        private readonly Process process;

        // Without a camera, Connect builds no Camera (which needs WPF).
        public CameraServer(bool withCamera = true)
        {
            if (withCamera)
            {
                // Two day folders are created, and only the second one holds scenes.
                Directory.CreateDirectory(Path.Combine(Data, "Cam 1", "20261201"));
                Directory.CreateDirectory(Path.Combine(Data, "Cam 1", "20261202"));
                foreach (string scene in new[] { "080000.avi", "173000.avi", "120000.avi" })
                    File.WriteAllBytes(Path.Combine(Data, "Cam 1", "20261202", scene), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            }
            File.WriteAllLines(Path.Combine(Data, "io.txt"), new[] { "Light;0", "Door;1" });

            // Binding to port 0 lets the system pick a free port, which is read and then released
            // so the server can use it.
            TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            Port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            // tests/bin/{Configuration}/net10.0 -> stubs/CameraServer/bin/{Configuration}/net10.0
            DirectoryInfo bin = new DirectoryInfo(AppContext.BaseDirectory);
            // Four Parent steps lead from the test output folder to the repository root, and
            // bin.Parent.Name gives the build configuration.
            string dll = Path.Combine(bin.Parent.Parent.Parent.Parent.FullName, "stubs", "CameraServer", "bin", bin.Parent.Name, "net10.0", "CameraServer.dll");
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            foreach (string arg in new[] { dll, Port.ToString(), Data, "user", "secret" })
                start.ArgumentList.Add(arg);
            process = Process.Start(start);
            // The server writes one line once it listens.
            process.StandardOutput.ReadLine();
        }

        public go1984Mobile.WebClient Client(string password)
        {
            // Each client gets its own Log and the fixed user name, with the password chosen by
            // the test.
            return new go1984Mobile.WebClient(new Log(100), "127.0.0.1", Port, "user", password, "Tests", false);
        }

        public void Dispose()
        {
            // Dispose runs twice in the last test, and these checks make the second call do
            // nothing. WaitForExit lets the process end before its data folder is deleted.
            if (!process.HasExited)
            {
                process.Kill();
                process.WaitForExit();
            }
            if (Directory.Exists(Data))
                Directory.Delete(Data, true);
        }
    }

    public class WebClientTests
    {
        static void WaitFor(Func<bool> done)
        {
            // Waits 25 ms between checks for up to 400 tries, about ten seconds, then asserts once
            // more so that a timeout fails the test.
            for (int i = 0; i < 400 && !done(); i++)
                Thread.Sleep(25);
            Assert.True(done());
        }

        [Fact]
        public void Recording_ReadsDaysAndScenesFromTheServer()
        {
            using CameraServer server = new CameraServer();
            Recording recording = new Recording(server.Client("secret"), "Cam 1");

            Assert.True(recording.RequestDayList());
            WaitFor(() => recording.DayListReceived);
            Assert.Equal(new[] { "20261201", "20261202" }, recording.DayList.Select(d => d.Day));
            // FindRecordDay matches on the date alone and ignores the time; it returns null for a
            // day with no folder.
            Assert.Null(recording.FindRecordDay(new DateTime(2026, 12, 3)));

            Recording.RecordDay day = recording.FindRecordDay(new DateTime(2026, 12, 2, 17, 30, 0));
            Assert.True(recording.RequestScenesOfDay(day));
            WaitFor(() => day.ScenesReceived);
            // Scenes come back newest first.
            Assert.Equal(new[] { "173000.avi", "120000.avi", "080000.avi" }, day.SceneList);
        }

        [Fact]
        public void Recording_WrongPasswordFailsAndTheListCanBeAskedAgain()
        {
            using CameraServer server = new CameraServer();
            go1984Mobile.WebClient wc = server.Client("wrong");
            Recording recording = new Recording(wc, "Cam 1");

            Assert.True(recording.RequestDayList());
            // With a wrong password no list arrives; waiting until the request is no longer active
            // lets the second request start.
            WaitFor(() => !recording.RequestDayListActive);
            Assert.False(recording.DayListReceived);

            wc.Password = "secret";
            Assert.True(recording.RequestDayList());
            WaitFor(() => recording.DayListReceived);
            Assert.Equal(2, recording.DayList.Count);
        }

        [Fact]
        public void IO_ListIsReadAndSwitchedByTheLocalGetIORequest()
        {
            using CameraServer server = new CameraServer();
            go1984Mobile.WebClient wc = server.Client("secret");

            wc.GetIOList();
            // A state of 0 or 1 in io.txt becomes IsOn false or true.
            Assert.Equal(new[] { "Light False", "Door True" }, wc.IOList.Select(io => io.Name + " " + io.IsOn));

            // Window1 sends the state the I/O is switched to, the opposite of the one it shows.
            wc.Get(Camera.LOCAL_GET_IO + "name=Light&state=1").Close();
            wc.GetIOList();
            Assert.Equal(new[] { "Light True", "Door True" }, wc.IOList.Select(io => io.Name + " " + io.IsOn));

            // A refused read keeps the list it had.
            wc.Password = "wrong";
            wc.GetIOList();
            Assert.Equal(2, wc.IOList.Count);
        }

        [Fact]
        public void Connect_RefusedLogonThenConnectedUntilTheServerStops()
        {
            using CameraServer server = new CameraServer(false);
            go1984Mobile.WebClient wc = server.Client("wrong");
            List<string> events = new List<string>();
            // The handlers may run on other threads, so every access to events takes a lock.
            wc.ConnectionStateEvent += (s, e) => { lock (events) events.Add(e.OldConnectionState + ">" + e.ConnectionState); };
            wc.ErrorStateEvent += (s, e) => { lock (events) events.Add(e.ErrorState.ToString()); };
            wc.ConnectedEvent += (s, e) => { lock (events) events.Add("connected"); };
            wc.DisconnectedEvent += (s, e) => { lock (events) events.Add("lost"); };
            bool Has(string e) { lock (events) return events.Contains(e); }

            wc.Connect();
            WaitFor(() => Has("Disconnecting>Disconnected"));
            // A refused logon reports LogonRefused while connecting, then goes through
            // Disconnecting back to Disconnected.
            Assert.Equal(new[] { "Disconnected>Connecting", "LogonRefused", "Connecting>Disconnecting", "Disconnecting>Disconnected" }, events);

            events.Clear();
            wc.Password = "secret";
            wc.Connect();
            WaitFor(() => Has("connected"));
            // A successful logon reports ErrorState None before Connected and fills License and
            // IOList.
            Assert.Equal(new[] { "Disconnected>Connecting", "None", "Connecting>Connected", "connected" }, events);
            Assert.NotNull(wc.License.Code);
            Assert.Equal(0, wc.License.Count);
            Assert.Equal(2, wc.IOList.Count);

            // The polling thread notices that the server no longer answers.
            server.Dispose();
            // Once the server is stopped, polling fails, DisconnectedEvent is raised and the state
            // is left at Disconnected.
            WaitFor(() => Has("lost"));
            Assert.Equal(go1984Mobile.WebClient.StateConnection.Disconnected, wc.ConnectionState);
        }
    }
}
