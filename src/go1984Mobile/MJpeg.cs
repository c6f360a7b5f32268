/*
 * Streams images from one camera over HTTP and acknowledges received frames back to the server.
 * Connect starts two background threads: one runs RunMJPeg, the other runs RunAck, which sends
 * acknowledgement requests through WebClient. The threads share the ShutDown flag, AckCount and
 * SyncID, and the last two are guarded by lock(this). The helpers read a length header, copy that
 * many bytes into a MemoryStream while raising progress events, and build the request and
 * acknowledgement URLs from the connection settings. Disconnect, called from Dispose, sets
 * ShutDown and then waits for both threads to finish.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Media.Imaging;
using torlaNia;

namespace go1984Mobile
{
    public partial class MJpeg : IDisposable
    {
        private static readonly Random syncIdRandom = new Random();
        /// <summary>
        /// Incremented by the constructor and decremented only by the finalizer, so it counts
        /// instances that have not yet been finalized. NotDisposedCount is decremented by Dispose,
        /// at most once per instance because of the disposed flag.
        /// </summary>
        public static int InstanceCount = 0;
        public static int NotDisposedCount = 0;
        /// <summary>
        /// RunAck sets this to null in its finally block, and Disconnect polls it until then.
        /// </summary>
        private Thread _AckThread;
        /// <summary>
        /// Disconnect waits up to one second for this to become null and aborts the thread if it is
        /// still set.
        /// </summary>
        private Thread _MJpegThread;
        private string _SceneFile;
        private string _SyncID;
        private byte[] bitmapBytes;
        private bool disposed;
        private BitmapSource bs;

        /// <summary>
        /// Connect runs at the end of the constructor, so both threads are already running before
        /// the caller can attach handlers to the events.
        /// </summary>
        public MJpeg(WebClient WebClient, Camera Camera, int Width, int Height, int CompressionLevel, string SceneFile, int StartIndex, bool FirstImageOnly, int SyncMax, int SyncTimeout, int PlayFactor)
        {
            InstanceCount++;
            NotDisposedCount++;
            this.WebClient = WebClient;
            this.Camera = Camera;
            this.Width = Width;
            this.Height = Height;
            this.CompressionLevel = CompressionLevel;
            _SceneFile = SceneFile;
            SyncMaxCount = SyncMax;
            this.SyncTimeout = SyncTimeout;
            this.StartIndex = StartIndex;
            this.FirstImageOnly = FirstImageOnly;
            this.PlayFactor = PlayFactor;
            Jpeg = new GoJpeg(Camera.Name);
            Connect();
        }

        public event EventHandler<NewImageEventArgs> NewImageEvent;

        public event EventHandler<AliveEventArgs> AliveEvent;

        public event EventHandler<JpegReceiveProgressEventArgs> JpegReceiveProgressEvent;

        public int Width { get; set; }

        public int Height { get; set; }

        public int PlayFactor { get; set; }

        public WebClient WebClient { get; set; }

        public int CompressionLevel { get; set; }

        public int StartIndex { get; set; }

        public bool FirstImageOnly { get; set; }

        /// <summary>
        /// A changed scene file only sets NeedReconnect. The running stream is not restarted here.
        /// </summary>
        public string SceneFile
        {
            get
            {
                return _SceneFile;
            }

            set
            {
                if (_SceneFile != value)
                {
                    _SceneFile = value;
                    NeedReconnect = true;
                }
            }
        }

        /// <summary>
        /// Guarded by the same lock that AckUrl takes. A new ID resets AckCount to zero, so
        /// acknowledgements counted under the old ID are not sent with the new one.
        /// </summary>
        public string SyncID
        {
            get
            {
                lock (this)
                {
                    return _SyncID;
                }
            }

            private set
            {
                lock (this)
                {
                    if (_SyncID != value)
                    {
                        _SyncID = value;
                        AckCount = 0;
                    }
                }
            }
        }

        public WriteableBitmap Bitmap { get; private set; }

        public int SyncMaxCount { get; set; }

        private GoJpeg Jpeg { get; set; }

        public bool Error { get; private set; }

        public bool Active { get; private set; }

        public DateTime LastResponseTime { get; private set; }

        public DateTime LastImageTime { get; private set; }

        public bool WaitingForFirstResponse { get; private set; }

        public int ImageCount { get; private set; }

        public int AckCount { get; private set; }

        public Camera Camera { get; private set; }

        public DateTime LastAliveTime { get; private set; }

        public int AliveCount { get; private set; }

        public int SyncTimeout { get; private set; }

        /// <summary>
        /// Connect sets it to false and Disconnect sets it to true. The ack loop and the read
        /// helpers poll it to stop work.
        /// </summary>
        public bool ShutDown { get; internal set; }

        public bool NeedReconnect { get; internal set; }

        /// <summary>
        /// The disposed flag makes a second call a no-op. Disconnect blocks until the ack thread
        /// has finished, and only then are the event handlers cleared and the counter decremented.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            GC.SuppressFinalize(this);
            Disconnect();
            AliveEvent = null;
            JpegReceiveProgressEvent = null;
            NewImageEvent = null;
            NotDisposedCount--;
        }

        /// <summary>
        /// ShutDown must be reset before the threads start, or RunAck's loop would exit at once.
        /// Both threads are stored in their fields before Start, so Disconnect and RunAck see them
        /// as non-null. Both are background threads, and the ack thread runs at AboveNormal
        /// priority.
        /// </summary>
        public void Connect()
        {
            WebClient.LogInfo(go1984Player.Ⴜ(3, typeof(ApplicationMode), 2072692032, 0));
            ShutDown = false;
            Thread mjpegThread = new Thread(new ThreadStart(RunMJPeg));
            mjpegThread.IsBackground = true;
            _MJpegThread = mjpegThread;
            Thread ackThread = new Thread(new ThreadStart(RunAck));
            ackThread.IsBackground = true;
            ackThread.Priority = ThreadPriority.AboveNormal;
            _AckThread = ackThread;
            _MJpegThread.Start();
            _AckThread.Start();
        }

        ~MJpeg()
        {
            Dispose();
            InstanceCount--;
        }

        /// <summary>
        /// Skips as many bytes as the string from RecordingControlEventArgs.Ⴐ is long, then appends
        /// each byte to the start string until a carriage return (13). It also consumes the byte
        /// after that return. If ShutDown is set, nothing is read and nContentLength keeps its old
        /// value.
        /// </summary>
        private void ParseContentLength(BinaryReader reader, ref int nContentLength)
        {
            if (ShutDown)
            {
                return;
            }

            reader.ReadBytes(lwRecordingControls.RecordingControlEventArgs.Ⴐ(954251104, typeof(Wpf_Ijl.SceneRec), 1, 'A').Length);
            string length = ThumbImage.Ⴜ(14, 9, 541355625, 4);
            byte c = reader.ReadByte();
            while (c != 13)
            {
                length = length + (char)c;
                c = reader.ReadByte();
            }

            reader.ReadByte();
            // int.Parse throws on non-numeric text or overflow. A negative result is rejected just
            // below.
            int parsedLength = int.Parse(length);
            if (parsedLength < 0)
            {
                throw new InvalidDataException();
            }

            nContentLength = parsedLength;
        }

        /// <summary>
        /// Read may return fewer bytes than requested, so the method loops until count reaches
        /// zero, and a zero-byte read raises EndOfStreamException. Example: count 100000 gives an
        /// 81920-byte buffer, read as 81920 bytes then 18080. A count of 0 reads nothing.
        /// </summary>
        private static void CopyBytes(BinaryReader reader, MemoryStream stream, int count)
        {
            byte[] buffer = new byte[Math.Min(count, 81920)];
            while (count > 0)
            {
                int read = reader.Read(buffer, 0, Math.Min(count, buffer.Length));
                if (read <= 0)
                {
                    throw new EndOfStreamException();
                }

                stream.Write(buffer, 0, read);
                count -= read;
            }
        }

        /// <summary>
        /// Waits until enough acknowledgements have built up, sends them, and sends one final
        /// request carrying SyncID when shutting down. Any exception is logged and ends the thread.
        /// </summary>
        private void RunAck()
        {
            try
            {
                try
                {
                    while (!ShutDown)
                    {
                        // The threshold is half the sync window, rounded down. Example:
                        // SyncMaxCount 10 sends once AckCount reaches 5.
                        if (AckCount < SyncMaxCount / 2)
                        {
                            Thread.Sleep(100);
                            if (!ShutDown)
                            {
                                continue;
                            }

                            // When ShutDown arrives below the threshold and the stream thread is
                            // already gone, the loop ends at once. Otherwise it falls through to
                            // one more acknowledgement pass before the loop condition stops it.
                            if (_MJpegThread == null)
                            {
                                break;
                            }
                        }

                        string url = AckUrl();
                        if (url != ThumbImage.Ⴜ(18, 11, 541355625, 4))
                        {
                            // The response body is never read, and the response is closed at once.
                            using (HttpWebResponse response = WebClient.Get(url))
                            {
                                response.Close();
                            }
                        }
                    }

                    // Sent once after the loop ends, whatever AckCount is.
                    using (HttpWebResponse response = WebClient.Get(lwRecordingControls.RecordingControlEventArgs.Ⴐ(954251155, typeof(WpfScreen.a), 7, 'Á') + SyncID + Viewlist.Ⴃ(null, null, 8, 858399378)))
                    {
                        response.Close();
                    }
                }
                catch (Exception ex)
                {
                    WebClient.LogError(go1984Player.lwFileTreeViewItem.Ⴃ(4L, 5, 539536804) + ex.Message);
                    LogError.Instance.Writeln(ex);
                }
            }
            finally
            {
                // Runs even after an exception, so Disconnect's wait loop always gets to end.
                _AckThread = null;
            }
        }

        /// <summary>
        /// Copies nContentLength bytes in ten equal chunks plus a remainder and raises progress
        /// after each chunk. Example: 1234 bytes gives chunks of 123 and a remainder of 4, reported
        /// as 0, 123, 246 … 1230, then 1234. Below 10 bytes, chunkSize is 0 and everything is
        /// copied at once. No progress events are raised for lengths of 5 or less, or once ShutDown
        /// is set.
        /// </summary>
        private MemoryStream GetMemoryStreamWithProgress(BinaryReader reader, int nContentLength)
        {
            int chunkSize = nContentLength / 10;
            int rest;
            if (chunkSize > 0)
            {
                rest = nContentLength - chunkSize * 10;
            }
            else
            {
                rest = nContentLength;
            }

            if (!ShutDown && JpegReceiveProgressEvent != null && nContentLength > 5)
            {
                JpegReceiveProgressEvent(this, new JpegReceiveProgressEventArgs(this, 0, nContentLength));
            }

            MemoryStream stream = new MemoryStream();
            if (chunkSize > 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    CopyBytes(reader, stream, chunkSize);
                    if (!ShutDown && JpegReceiveProgressEvent != null && nContentLength > 5)
                    {
                        // The reported value is the bytes read so far, (i + 1) * chunkSize; the full
                        // length is reported only after the remainder is read.
                        JpegReceiveProgressEvent(this, new JpegReceiveProgressEventArgs(this, (i + 1) * chunkSize, nContentLength));
                    }
                }
            }

            if (rest > 0)
            {
                CopyBytes(reader, stream, rest);
            }

            if (!ShutDown && JpegReceiveProgressEvent != null && nContentLength > 5)
            {
                JpegReceiveProgressEvent(this, new JpegReceiveProgressEventArgs(this, nContentLength, nContentLength));
            }

            return stream;
        }

        /// <summary>
        /// Reads AckCount and resets it to zero inside the lock, so the count that is sent and the
        /// reset cannot be split by a SyncID change. When AckCount is zero, the string from
        /// ThumbImage.Ⴜ is returned unchanged.
        /// </summary>
        private string AckUrl()
        {
            string url = ThumbImage.Ⴜ(16, 1, 541355621, 8);
            lock (this)
            {
                if (AckCount > 0)
                {
                    object[] parts = new object[4];
                    parts[0] = lwRecordingControls.RecordingControlEventArgs.Ⴐ(954251159, typeof(Ⴗ.ႳႣ), 3, 'q');
                    parts[1] = SyncID;
                    parts[2] = go1984Player.lwFileTreeViewItem.Ⴃ(5L, 5, 539536961);
                    parts[3] = AckCount;
                    url = string.Concat(parts);
                    AckCount = 0;
                }
            }

            return url;
        }

        /// <summary>
        /// Starts from the camera name and appends each option only when it is set. Only one of
        /// Width and Height is sent, chosen by the larger value. Example: 640×480 sends the width,
        /// 0×480 sends the height, and 0×0 sends neither. The finished URL is also written to the
        /// console.
        /// </summary>
        private string Url()
        {
            string url = lwRecordingControls.RecordingControlEventArgs.Ⴐ(954251194, typeof(WebClient.StateConnection), 4, '\u0010') + Camera.Name;
            // In motion mode with no scene file, one extra parameter is added.
            if (Config.Data.Mode == Config.ConfigData.ModeState.Motion && string.IsNullOrEmpty(SceneFile))
            {
                url = url + ThumbImage.Ⴜ(14, 4, 541355081, 3);
            }

            if (CompressionLevel != 0)
            {
                url = url + lwArrowButton.Ⴈ(343112345, 8L, 8) + CompressionLevel;
            }

            if (Width > Height)
            {
                if (Width > 0)
                {
                    url = url + go1984Player.lwFileTreeViewItem.Ⴃ(7L, 5, 539537019) + Width;
                }
                else if (Height > 0)
                {
                    url = url + lwJoystik.Ⴜ(1122772176, typeof(MJpeg), 7, '<') + Height;
                }
            }
            else
            {
                if (Height > 0)
                {
                    url = url + lwJoystik.Ⴜ(1122772191, typeof(torlaNia.LWCamControl.SceneDirection), 8, 'j') + Height;
                }
                else if (Width > 0)
                {
                    url = url + go1984Player.lwFileTreeViewItem.Ⴃ(12L, 5, 539537019) + Width;
                }
            }

            if (SceneFile != ThumbImage.Ⴜ(18, 8, 541355626, 7))
            {
                url = url + go1984Player.lwFileTreeViewItem.Ⴃ(4L, 3, 539536790) + SceneFile;
            }

            if (StartIndex != 0)
            {
                url = url + Hostlist.Host.DescendingComparer.Ⴓ(2, null, null, 1212393583) + StartIndex;
            }

            // SyncID and SyncMaxCount are sent together, and only when a sync window is
            // configured.
            if (SyncMaxCount != 0)
            {
                url = url + lwJoystik.Ⴜ(1122772770, typeof(lwSlider), 2, '·') + SyncID;
                url = url + lwJoystik.Ⴜ(1122772797, typeof(Wpf_Ijl.Weldavia.Ipp.ijl.JPEG_PROPERTIES), 0, 'à') + SyncMaxCount;
            }

            if (SyncTimeout != 0)
            {
                url = url + lwRecordingControls.RecordingControlEventArgs.Ⴐ(954251241, typeof(go1984Player.lwDriveTreeViewItem), 8, '>') + SyncTimeout;
            }

            if (PlayFactor > 0)
            {
                url = url + lwJoystik.Ⴜ(1122772749, typeof(Wpf_Ijl.Weldavia.Ipp.IppiDecodeHuffmanSpec), 1, 'Ó') + PlayFactor;
            }

            Console.WriteLine(url);
            return url;
        }

        /// <summary>
        /// Walks the zero-terminated byte string returned by ijlErrorStr and maps each byte to one
        /// char, appended to the start string.
        /// </summary>
        private unsafe string GetIjlErrorString(Wpf_Ijl.Weldavia.Ipp.ijl.IJLERR err)
        {
            string result = ThumbImage.Ⴜ(1, 11, 541355621, 8);
            byte* text = Wpf_Ijl.Weldavia.Ipp.ijl.ijlErrorStr(err);
            while (*text != 0)
            {
                result = result + (char)*text;
                text++;
            }

            return result;
        }

        /// <summary>
        /// Sets ShutDown, then waits 20 × 50 ms for the stream thread to clear its field and aborts
        /// it if it has not. After that it waits with no time limit for the ack thread, which first
        /// sends its final request.
        /// </summary>
        private void Disconnect()
        {
            ShutDown = true;
            for (int i = 0; _MJpegThread != null && i < 20; i++)
            {
                Thread.Sleep(50);
            }

            if (_MJpegThread != null)
            {
                _MJpegThread.Abort();
            }

            while (_AckThread != null)
            {
                Thread.Sleep(50);
            }
        }

        public class AliveEventArgs : EventArgs
        {
            public AliveEventArgs(MJpeg MJpeg, MJpeg.ModeAlive AliveMode)
            {
                this.MJpeg = MJpeg;
                this.AliveMode = AliveMode;
            }

            public MJpeg MJpeg { get; set; }

            public MJpeg.ModeAlive AliveMode { get; set; }
        }

        public class JpegReceiveProgressEventArgs : EventArgs
        {
            public JpegReceiveProgressEventArgs(MJpeg MJpeg, int Progress, int Max)
            {
                this.MJpeg = MJpeg;
                this.Progress = Progress;
                this.Max = Max;
            }

            public MJpeg MJpeg { get; set; }

            public int Progress { get; set; }

            public int Max { get; set; }
        }

        /// <summary>
        /// PlayFactor is not set by the constructor and stays 0 unless assigned. The width and
        /// height arguments are stored in bmpwidth and bmpheight.
        /// </summary>
        public class NewImageEventArgs : EventArgs
        {
            public NewImageEventArgs(MJpeg MJpeg, GoJpeg JPeg, byte[] bitmapBytes, int Index, int Count, string NextSceneFile, string PreviousSceneFile, int width, int height)
            {
                this.Index = Index;
                this.Count = Count;
                this.MJpeg = MJpeg;
                this.JPeg = JPeg;
                bmpwidth = width;
                bmpheight = height;
                this.bitmapBytes = bitmapBytes;
                this.NextSceneFile = NextSceneFile;
                this.PreviousSceneFile = PreviousSceneFile;
            }

            public MJpeg MJpeg { get; set; }

            public GoJpeg JPeg { get; set; }

            public byte[] bitmapBytes { get; set; }

            public int bmpheight { get; set; }

            public int bmpwidth { get; set; }

            public int Index { get; set; }

            public int Count { get; set; }

            public int PlayFactor { get; set; }

            public string NextSceneFile { get; set; }

            public string PreviousSceneFile { get; set; }
        }

        public enum ModeAlive
        {
            Inactive,
            Active,
            Error
        }
    }
}
