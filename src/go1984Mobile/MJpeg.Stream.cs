/*
 * Runs one camera's MJPEG stream on its own thread. RunMJPeg opens the stream through ReadStream
 * and turns failures into log entries and AliveEvent states. ReadStream splits the multipart
 * response into frames, reads each frame's header fields, decodes the JPEG into a reusable buffer
 * of three bytes per pixel, and raises NewImageEvent. The ShutDown and NeedReconnect flags, set
 * from other threads, stop or reopen the stream, while LastResponseTime, Active and Error carry
 * the stream's health between the two methods.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Wpf_Ijl.Weldavia.Ipp;

namespace go1984Mobile
{
    public partial class MJpeg
    {
        /// <summary>
        /// The stream thread. Once the stream has ended or failed, it is opened again only when
        /// NeedReconnect is set; the thread runs until ShutDown.
        /// </summary>
        private void RunMJPeg()
        {
            try
            {
                // Starts true so that the first pass opens the stream at once, without waiting for
                // NeedReconnect.
                bool open = true;
                while (!ShutDown)
                {
                    if (!open && !NeedReconnect)
                    {
                        // While idle, the flags are checked every 100 ms, so ShutDown or
                        // NeedReconnect takes effect within about that time.
                        Thread.Sleep(100);
                        continue;
                    }

                    open = false;
                    // Cleared before reading, so a request made while ReadStream runs is not lost:
                    // ReadStream's loop sees it and returns, and the next pass opens the stream
                    // again.
                    NeedReconnect = false;
                    try
                    {
                        ReadStream();
                    }
                    catch (Exception ex)
                    {
                        // After ShutDown, a failure ends the thread quietly, with no log entry and
                        // no AliveEvent.
                        if (ShutDown)
                        {
                            break;
                        }

                        // Nothing received for SyncTimeout counts as inactive, any other failure
                        // as an error.
                        bool silent = SyncTimeout > 0 && (DateTime.Now - LastResponseTime).TotalMilliseconds >= SyncTimeout;
                        // Example: with SyncTimeout 3000 and the last response 3200 ms ago, silent
                        // is true, so the state is Inactive and Error stays false; with
                        // SyncTimeout 0, silent is always false.
                        Active = false;
                        Error = !silent;
                        WebClient.LogError("MJpeg.RunMJPeg: " + ex.Message);
                        LogError.Instance.Writeln(ex);
                        if (AliveEvent != null)
                        {
                            // Handlers run on this stream thread.
                            AliveEvent(this, new AliveEventArgs(this, silent ? ModeAlive.Inactive : ModeAlive.Error));
                        }
                    }
                }
            }
            finally
            {
                // Disconnect waits for this.
                _MJpegThread = null;
            }
        }

        /// <summary>
        /// Reads the multipart stream frame by frame until ShutDown, NeedReconnect, the first
        /// frame with FirstImageOnly, or the end of the stream.
        /// </summary>
        private void ReadStream()
        {
            // A new SyncID for each opening; RunAck acknowledges the frames under it.
            lock (syncIdRandom)
            {
                // System.Random is not made for calls from several threads at once, hence the lock
                // around Next.
                SyncID = syncIdRandom.Next().ToString();
            }

            // LastResponseTime is set before the request so that RunMJPeg's timeout check measures
            // from the start of the request if it hangs.
            WaitingForFirstResponse = true;
            LastResponseTime = DateTime.Now;
            using (HttpWebResponse response = WebClient.Get(Url()))
            using (Stream stream = response.GetResponseStream())
            using (BinaryReader reader = new BinaryReader(stream))
            {
                WaitingForFirstResponse = false;
                LastResponseTime = DateTime.Now;
                // A read that waits longer than SyncTimeout ms then fails instead of blocking, and
                // RunMJPeg reports the stream as Inactive.
                if (SyncTimeout > 0)
                {
                    stream.ReadTimeout = SyncTimeout;
                }

                while (!ShutDown && !NeedReconnect)
                {
                    // Reset for each frame; a header field that is missing leaves 0 or null.
                    int index = 0;
                    int count = 0;
                    int length = 0;
                    string next = null;
                    string previous = null;
                    string line;
                    // Example: the line "Index: 3" has its colon at 5, giving the key "Index" and
                    // the value "3". Lines without a colon, or starting with one, are skipped, and
                    // a non-numeric Index or Count makes int.Parse throw, which ends the stream.
                    while ((line = ReadLine(stream)) != null && !line.StartsWith("Content-Type"))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0)
                        {
                            string value = line.Substring(colon + 1).Trim();
                            switch (line.Substring(0, colon))
                            {
                                case "Index": index = int.Parse(value); break;
                                case "Count": count = int.Parse(value); break;
                                case "NextSceneFile": next = value; break;
                                case "PreviousSceneFile": previous = value; break;
                            }
                        }
                    }

                    // The server ends the stream, for example at the end of a scene.
                    if (line == null)
                    {
                        return;
                    }

                    // The length line follows Content-Type, then an empty line and the JPEG.
                    ParseContentLength(reader, ref length);
                    ReadLine(stream);
                    using (MemoryStream frame = GetMemoryStreamWithProgress(reader, length))
                    {
                        LastResponseTime = DateTime.Now;
                        // Counted as soon as the bytes arrive, before decoding, so a frame that
                        // then fails to decode is still counted.
                        lock (this)
                        {
                            AckCount++;
                        }

                        Jpeg.LoadFromStream(frame);
                    }

                    int width, height;
                    ijl.IJLERR err = ijl.ijlReadParams(Jpeg.JpegBytes, out width, out height);
                    if (err == ijl.IJLERR.IJL_OK)
                    {
                        // The buffer is reused while the size matches; for example, 640 by 480
                        // needs 921600 bytes.
                        if (bitmapBytes == null || bitmapBytes.Length != width * height * 3)
                        {
                            bitmapBytes = new byte[width * height * 3];
                        }

                        err = ijl.ijlReadWholeImage(Jpeg.JpegBytes, bitmapBytes);
                    }

                    // A frame that does not decode is logged and skipped.
                    if (err != ijl.IJLERR.IJL_OK)
                    {
                        WebClient.LogError("MJpeg.RunMJPeg: " + GetIjlErrorString(err));
                        // Skips the counters and events and leaves Error unchanged.
                        continue;
                    }

                    ImageCount++;
                    LastImageTime = DateTime.Now;
                    // Error is cleared only by a frame that decodes.
                    Error = false;
                    if (ShutDown)
                    {
                        return;
                    }

                    if (NewImageEvent != null)
                    {
                        // The same bitmapBytes array is passed each time and is refilled by the
                        // next frame on this thread.
                        NewImageEvent(this, new NewImageEventArgs(this, Jpeg, bitmapBytes, index, count, next, previous, width, height));
                    }

                    // Active is reported only on the change; RunMJPeg's catch resets Active, so
                    // the first decoded frame after a failure reports it again.
                    if (!Active)
                    {
                        Active = true;
                        if (AliveEvent != null)
                        {
                            AliveEvent(this, new AliveEventArgs(this, ModeAlive.Active));
                        }
                    }

                    if (FirstImageOnly)
                    {
                        return;
                    }
                }
            }
        }

        // One header line without its CR LF; null if the stream ends before it.
        private static string ReadLine(Stream stream)
        {
            int c = stream.ReadByte();
            if (c < 0)
            {
                return null;
            }

            StringBuilder line = new StringBuilder();
            // Each byte becomes one char; a stream that ends mid-line returns the partial line.
            while (c >= 0 && c != '\n')
            {
                if (c != '\r')
                {
                    line.Append((char)c);
                }

                c = stream.ReadByte();
            }

            return line.ToString();
        }
    }
}
