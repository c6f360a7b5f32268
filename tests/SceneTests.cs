using System;
using System.IO;
using System.Linq;
using System.Text;
using Wpf_Ijl;
using Xunit;

namespace torlaNia.Tests
{
    public class SceneTests : IDisposable
    {
        readonly string dir = Directory.CreateTempSubdirectory().FullName;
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
                    w.Write(pos); w.Write(f.Length); w.Write(45000.5 + pos); w.Write(0.25 / 86400);
                    pos += f.Length;
                }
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
            Assert.Throws<Exception>(() => new Scene(Path.Combine(dir, "clip.xxxx")));
        }

        // Passes with the catch's MessageBox left out; under .NET 10 the method does not compile
        [Fact(Skip = "ExportToAvi's catch calls System.Windows.Forms, which .NET 10 cannot load")]
        public void ExportToAviWritesRiffWithIndex()
        {
            string avi = Path.Combine(dir, "out.avi");
            WriteScene().ExportToAvi(avi, 320, 240, 10);
            byte[] b = File.ReadAllBytes(avi);
            string Fcc(int at) => Encoding.ASCII.GetString(b, at, 4);
            int U(int at) => BitConverter.ToInt32(b, at);

            Assert.Equal("RIFFAVI LISThdrlavih", Fcc(0) + Fcc(8) + Fcc(12) + Fcc(20) + Fcc(24));
            Assert.Equal(b.Length - 8, U(4));
            Assert.Equal(100000, U(32));       // microseconds per frame
            Assert.Equal(50000, U(36));        // 5000 bytes a frame at 10 fps
            Assert.Equal(3, U(48));
            Assert.Equal("LISTstrlstrhvidsmjpg", Fcc(88) + Fcc(96) + Fcc(100) + Fcc(108) + Fcc(112));
            Assert.Equal("strfMJPG", Fcc(164) + Fcc(188));
            Assert.Equal(68, U(168));

            // The chunks follow each other by their sizes: hdrl, movi, idx1, end of file
            int movi = 12 + 8 + U(16);
            Assert.Equal("LISTmovi", Fcc(movi) + Fcc(movi + 8));
            int idx1 = movi + 8 + U(movi + 4);
            Assert.Equal("idx1", Fcc(idx1));
            Assert.Equal(48, U(idx1 + 4));
            Assert.Equal(b.Length, idx1 + 8 + 48);

            // Each entry points from "movi" at its 00db chunk, padded to 8 bytes
            for (int i = 0; i < 3; i++)
            {
                int e = idx1 + 8 + 16 * i, chunk = movi + 8 + U(e + 8);
                Assert.Equal(16, U(e + 4));
                Assert.Equal("00db00db", Fcc(e) + Fcc(chunk));
                Assert.Equal((frames[i].Length / 8 + 1) * 8, U(e + 12));
                Assert.Equal(U(e + 12), U(chunk + 4));
                Assert.Equal(frames[i], b.Skip(chunk + 8).Take(frames[i].Length));
            }
        }
    }
}
