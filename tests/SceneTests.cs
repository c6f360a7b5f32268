/*
 * Checks that Scene reads the clip.ijl index and the clip.avi frames that sit beside the path it
 * is given, even though that path has another extension. Frames of different sizes are written to
 * a temporary folder, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using Wpf_Ijl;
using Xunit;

namespace torlaNia.Tests
{
    public class SceneTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// The frames are 5000, 5001 and 4999 bytes long, each filled from its own index so that no
        /// two are alike. The odd sizes give the offsets 0, 5000 and 10001.
        /// </summary>
        readonly byte[][] frames = new[] { 5000, 5001, 4999 }
            .Select((n, f) => Enumerable.Range(0, n).Select(i => (byte)(i * 7 + f)).ToArray()).ToArray();

        public void Dispose() => Directory.Delete(dir, true);

        // Writes clip.avi (the frames back to back) and clip.ijl (one record per frame plus 5 stray bytes)
        Scene WriteScene()
        {
            File.WriteAllBytes(Path.Combine(dir, "clip.avi"), frames.SelectMany(f => f).ToArray());
            using (var w = new BinaryWriter(File.Create(Path.Combine(dir, "clip.ijl"))))
            {
                int pos = 0;
                foreach (byte[] f in frames)
                {
                    // Each record holds an int offset, an int length and two doubles. The last one
                    // is a pause in days: 0.25 / 86400 is a quarter second, which is read back as
                    // 250 ms.
                    w.Write(pos); w.Write(f.Length); w.Write(45000.5 + pos); w.Write(0.25 / 86400);
                    pos += f.Length;
                }
                // The 5 trailing bytes are shorter than a record, so Count must ignore them and
                // stay at 3.
                w.Write(new byte[5]);
            }
            return new Scene(Path.Combine(dir, "clip.xxxx"));
        }

        [Fact]
        public void ReadsIndexAndFrames()
        {
            Scene scene = WriteScene();
            Assert.Equal(3, scene.Count);
            Assert.Equal(new[] { 0, 5000, 10001 }, scene.ImageDirectory.Select(r => r.Position));
            Assert.Equal(250, scene.ImageDirectory[1].Pause * 86400000, 6);
            for (int i = 0; i < 3; i++)
                Assert.Equal(frames[i], scene.GetJpg(i).ToArray());
            Assert.Throws<ArgumentOutOfRangeException>(() => scene.GetJpg(3));
            File.Delete(Path.Combine(dir, "clip.ijl"));
            // Assert.Throws wants exactly Exception, not a derived type, once the index file is
            // gone.
            Assert.Throws<Exception>(() => new Scene(Path.Combine(dir, "clip.xxxx")));
        }
    }
}
