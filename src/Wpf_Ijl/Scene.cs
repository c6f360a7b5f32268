using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Wpf_Ijl
{
    // A collection of all Segments
    public class Scene
    {
        string sceneFilename;
        string imageFilename;
        List<SceneRec> imageDirectory;
        int count;

        // Constructor
        public Scene( string filename )
        {
            // Both names drop the last five characters of filename and add their own extension,
            // e.g. "clip.xyzw" gives "clip.avi" and "clip.ijl". filename must have at least five
            // characters, otherwise Remove throws.
            SceneFilename = filename.Remove( filename.Length - 5 ) + ".avi";
            ImageFilename = filename.Remove( filename.Length - 5 ) + ".ijl";

            // Both files must exist before the index is read. Nothing is loaded when either check
            // throws.
            if ( !File.Exists( SceneFilename ) )
                throw new Exception( "The file " + SceneFilename + " does not exist" );
            if ( !File.Exists( ImageFilename ) )
                throw new Exception( "The file "
                    + ImageFilename + " does not exist" );

            // Each record is 24 bytes: two Int32 and two Double. Trailing bytes that do not fill a
            // whole record are ignored, e.g. a 100-byte file gives 4 records.
            using ( FileStream reader =
                new FileStream( ImageFilename, FileMode.Open, FileAccess.Read, FileShare.Read ) )
            {
                // get the # of images
                // i.e. file size / the size of the minimum structure
                // Minimum structure is 24 bytes
                Count = (int)( reader.Length / 24 );

                // now get the index pointing to the start of each image file 
                // in the ijl file
                // set the new capacity
                ImageDirectory = new List<SceneRec>( Count );

                using ( BinaryReader br = new BinaryReader( reader ) )
                {
                    // now populate the directory
                    for ( int i = 0; i < Count; i ++ )
                    {
                        // The read order Int32, Int32, Double, Double must match the 24-byte
                        // record layout on disk, and BinaryReader reads each value little-endian.
                        ImageDirectory.Add
                            (
                                 new SceneRec
                                     (
                                        br.ReadInt32(),
                                        br.ReadInt32(),
                                        br.ReadDouble(),
                                        br.ReadDouble()
                                )
                            );
                    }
                }
            }
        }
        public string SceneFilename
        {
            get { return sceneFilename; }
            set { sceneFilename = value; }
        }
        private string ImageFilename
        {
            get { return imageFilename; }
            set { imageFilename = value; }
        }
        public List<SceneRec> ImageDirectory
        {
            get { return imageDirectory; }
            private set { imageDirectory = value; }
        }
        public int Count
        {
            get { return count; }
            private set { count = value; }
        }

        // index is 0 based
        // get the jpg bytes at index value
        internal byte[] getBytes( int index )
        {
            // Rejects indexes outside 0..Count-1 before any file is opened.
            if ( index < 0 || index >= Count )
                throw new ArgumentOutOfRangeException( "index" );

            byte[] jpgArray;
            // The scene file is reopened on every call. FileShare.Read lets other readers keep it
            // open at the same time.
            using ( FileStream fileStream =
                     new FileStream( SceneFilename, FileMode.Open, FileAccess.Read, FileShare.Read ) )
            {
                // ReadBytes returns fewer bytes than Size when the end of the file is reached
                // first.
                using ( BinaryReader binaryReader = new BinaryReader( fileStream ) )
                {
                    // seek to the starting point
                    fileStream.Seek
                    ( ImageDirectory[index].Position, System.IO.SeekOrigin.Begin );

                    // copy the bytes to be returned
                    jpgArray = binaryReader.ReadBytes( ImageDirectory[index].Size );
                }
            }

            return jpgArray;
        }
        // Returns the image as a JPEG stream
        public MemoryStream GetJpg( int i )
        {
            // Each call reads the frame from disk again and wraps a new array.
            return new MemoryStream( getBytes( i ) );
        }

        // Exports the segment to an MJPEG avi file
        // fps is the frame rate in frames per second
        // frameTime is in microseconds i.e. 1000000 mc = 1 sec
        // An idx1 index with one entry per frame is written at the end of the file
        public unsafe void ExportToAvi( string aviFilename, int width, int height, double fps )
        {
            // Calculates the time of a single frame in micro seconds
            uint frameTime = (uint)( 1000000.0 / fps );

            // Size of the recording, used to estimate the data rate
            uint sceneSize = (uint)new FileInfo( SceneFilename ).Length;

            // Get the number of frames
            uint nrFrames = (uint)Count;

            BinaryWriter aviStream = null;
            try
            {
                byte[] headerBytes;

                //Create an AVI stream file
                aviStream = new BinaryWriter( File.Open( aviFilename, FileMode.Create ), ASCIIEncoding.UTF8 );

                //RIFF header, the size is patched once the file is complete
                headerBytes = new byte[] { 82, 73, 70, 70 };
                // This size is a placeholder. It is overwritten once the file is complete by
                // seeking back to offset 4.
                headerBytes = LWExtension.Append( headerBytes, 1 );
                headerBytes = LWExtension.Append( headerBytes, "AVI " );

                //The header list "LIST" .... "hdrl"
                AVIHeaderChunk header = default( AVIHeaderChunk );
                header.list.fcc0 = 76;
                header.list.fcc1 = 73;
                header.list.fcc2 = 83;
                header.list.fcc3 = 84;
                // The list size excludes the 8 bytes of its own fourcc and size fields. sizeof on
                // these structs needs the unsafe context, and their field order is the byte order
                // written to the file.
                header.list.size = (uint)( sizeof( AVIHeaderChunk ) - 8 );
                header.list.type0 = 104;
                header.list.type1 = 100;
                header.list.type2 = 114;
                header.list.type3 = 108;

                // "avih"
                header.avih0 = 97;
                header.avih1 = 118;
                header.avih2 = 105;
                header.avih3 = 104;
                header.avihSize = (uint)sizeof( AVIHeader );

                //The main header structure
                header.mainHeader.dwMicroSecPerFrame = frameTime;			// Microseconds per frame
                // Example: a 40000-byte recording of 10 frames at 10 fps gives 4000 bytes per
                // frame and frameTime 100000, so 1000000 * 4000 / 100000 = 40000 bytes per second.
                // The division is integer division and truncates.
                header.mainHeader.dwMaxBytesPerSec = (uint)( 1000000ul * ( sceneSize / nrFrames ) / frameTime );
                header.mainHeader.dwPaddingGranularity = 0;
                header.mainHeader.dwFlags = 16;
                header.mainHeader.dwTotalFrames = nrFrames;			// Total number of frames in the AVI
                header.mainHeader.dwInitialFrames = 0;
                header.mainHeader.dwStreams = 1;					// how many streams we have (video, audio...)
                header.mainHeader.dwSuggestedBufferSize = 131072;
                header.mainHeader.dwWidth = (uint)width;
                header.mainHeader.dwHeight = (uint)height;
                header.mainHeader.dwReserved1 = 0;
                header.mainHeader.dwReserved2 = 0;
                header.mainHeader.dwReserved3 = 0;
                header.mainHeader.dwReserved4 = 0;

                // The stream list "LIST" .... "strl"
                header.streamList.list.fcc0 = 76;
                header.streamList.list.fcc1 = 73;
                header.streamList.list.fcc2 = 83;
                header.streamList.list.fcc3 = 84;
                // Same rule as the header list: the size excludes the fourcc and size fields.
                header.streamList.list.size = (uint)( sizeof( AVIStreamHeaderChunk ) - 8 );
                header.streamList.list.type0 = 115;
                header.streamList.list.type1 = 116;
                header.streamList.list.type2 = 114;
                header.streamList.list.type3 = 108;

                // "strh"
                header.streamList.strh0 = 115;
                header.streamList.strh1 = 116;
                header.streamList.strh2 = 114;
                header.streamList.strh3 = 104;
                header.streamList.strhSize = (uint)sizeof( AVIStreamHeader );

                //Build the video info
                header.streamList.streamHeader.fccType0 = 118;    // "vids"   (video information)
                header.streamList.streamHeader.fccType1 = 105;
                header.streamList.streamHeader.fccType2 = 100;
                header.streamList.streamHeader.fccType3 = 115;
                header.streamList.streamHeader.fccHandler0 = 109; // "mjpg"
                header.streamList.streamHeader.fccHandler1 = 106;
                header.streamList.streamHeader.fccHandler2 = 112;
                header.streamList.streamHeader.fccHandler3 = 103;
                header.streamList.streamHeader.dwFlags = 0;
                header.streamList.streamHeader.dwPriorityLanguage = 0;
                header.streamList.streamHeader.dwInitialFrames = 0;
                // dwRate / dwScale is the frame rate, the same frameTime as the main header.
                header.streamList.streamHeader.dwScale = frameTime;
                header.streamList.streamHeader.dwRate = 1000000;
                header.streamList.streamHeader.dwStart = 0;
                header.streamList.streamHeader.dwLength = nrFrames;    // How long this stream will play, in units of dwRate
                header.streamList.streamHeader.dwSuggestedBufferSize = 0;
                header.streamList.streamHeader.dwQuality = 0;
                header.streamList.streamHeader.dwSampleSize = 0;
                header.streamList.streamHeader.rcFrame0 = 0;
                header.streamList.streamHeader.rcFrame1 = 0;

                // "strf"
                header.streamList.strf0 = 115;
                header.streamList.strf1 = 116;
                header.streamList.strf2 = 114;
                header.streamList.strf3 = 102;
                header.streamList.strfSize = (uint)sizeof( AVIStreamInfo );

                //The video stream format
                header.streamList.format.biSize = (uint)sizeof( AVIStreamInfo );
                header.streamList.format.biWidth = (uint)width;
                header.streamList.format.biHeight = (uint)height;
                // 1 plane, 24 bits per pixel
                header.streamList.format.biPlanesBitCount = 1572865;
                // "MJPG"
                header.streamList.format.biCompression0 = 77;
                header.streamList.format.biCompression1 = 74;
                header.streamList.format.biCompression2 = 80;
                header.streamList.format.biCompression3 = 71;
                header.streamList.format.biSizeImage = 0;
                header.streamList.format.biXPelsPerMeter = 0;
                header.streamList.format.biYPelsPerMeter = 0;
                header.streamList.format.biClrUsed = 0;
                header.streamList.format.biClrImportant = 0;
                header.streamList.format.biExtDataOffset = 0;
                header.streamList.format.jpegSize = 0;
                header.streamList.format.jpegProcess = 0;
                header.streamList.format.jpegColorSpaceId = 2;
                header.streamList.format.jpegBitsPerSample = 8;
                header.streamList.format.jpegHSubSampling = 0;
                header.streamList.format.jpegVSubSampling = 0;

                // Write into the array
                headerBytes = LWExtension.Append<AVIHeaderChunk>( headerBytes, header );

                // The movie list "LIST" .... "movi", the size is patched at the end
                AVIList movi = default( AVIList );
                movi.fcc0 = 76;
                movi.fcc1 = 73;
                movi.fcc2 = 83;
                movi.fcc3 = 84;
                // This size is a placeholder, overwritten at moviSizePos once the frames are
                // written.
                movi.size = 33751044;
                movi.type0 = 109;
                movi.type1 = 111;
                movi.type2 = 118;
                movi.type3 = 105;

                headerBytes = LWExtension.Append<AVIList>( headerBytes, movi );
                // AVIList ends with its 4-byte size and 4-byte type, so the size field starts 8
                // bytes before the end. headerBytes is written at file offset 0, so this array offset is
                // also the file offset patched later.
                int moviSizePos = headerBytes.Length - 8;

                //Checkpoint before we start writing video data
                int framestart = headerBytes.Length;

                //List to contain the index
                List<uint> indexOffset = new List<uint>();
                List<uint> indexLength = new List<uint>();

                // The header block goes out in one write, so the first frame starts at framestart.
                aviStream.Write( headerBytes );

                //Write actual videoframes
                for ( int i = 0; i < nrFrames; i++ )
                {
                    aviStream.Write( Encoding.ASCII.GetBytes( "00" + "db" ) );

                    //Update index
                    indexOffset.Add( (uint)( aviStream.BaseStream.Position - framestart ) );

                    byte[] jpgImage = getBytes( i );

                    // Images must align to 8 bytes
                    int remainder = jpgImage.Length % 8;
                    // Pads with 255 bytes up to the next multiple of 8, e.g. 1001 bytes leaves a
                    // remainder of 1, so 7 bytes are added, giving 1008; a multiple of 8 gets none.
                    for ( int pi = 0; pi < ( 8 - remainder ) % 8; pi++ )
                    {
                        // Fill with bytes of value 255
                        jpgImage = LWExtension.Append( jpgImage, (byte)255 );
                    }

                    // Update index
                    indexLength.Add( (uint)jpgImage.Length );

                    // Write the image
                    aviStream.Write( (uint)jpgImage.Length );
                    aviStream.Write( jpgImage );
                }

                // Captured before idx1 is written, so the index is not counted in the movi list
                // size.
                uint moviEnd = (uint)aviStream.BaseStream.Position;

                // Write the actual index
                aviStream.Write( Encoding.ASCII.GetBytes( "idx1" ) );
                // 16 bytes per frame
                aviStream.Write( nrFrames * 16 );

                // Entries are written in frame order, so indexOffset[i] and indexLength[i] belong
                // to frame i.
                for ( int i = 0; i < nrFrames; i++ )
                {
                    aviStream.Write( Encoding.ASCII.GetBytes( "00" + "db" ) );

                    // Key frame flag
                    aviStream.Write( (byte)16 );
                    aviStream.Write( (byte)0 );
                    aviStream.Write( (byte)0 );
                    aviStream.Write( (byte)0 );

                    aviStream.Write( indexOffset[i] );
                    aviStream.Write( indexLength[i] );
                }

                // Update the movie list size
                uint aviEndPtr = (uint)aviStream.BaseStream.Position;
                // Seeking the BinaryWriter flushes buffered data before moving the base stream.
                aviStream.Seek( moviSizePos, SeekOrigin.Begin );
                aviStream.Write( (uint)( moviEnd - moviSizePos - 4 ) );

                // Update the RIFF size
                aviStream.Seek( 4, SeekOrigin.Begin );

                aviStream.Write( aviEndPtr - 8 );

                aviStream.Seek( 0, SeekOrigin.End );

                // Close file
                aviStream.Close();
            }

            catch ( Exception e )
            {
                // Any exception inside the export, including from getBytes, is shown to the user
                // rather than passed to the caller.
                System.Windows.Forms.MessageBox.Show( "Could not export AVI file"
                    + e.Message );
            }
            finally
            {
                // Closes the file when the export fails part way; closing twice does no harm.
                if ( aviStream != null )
                    aviStream.Close();
            }
        }
    }
}
