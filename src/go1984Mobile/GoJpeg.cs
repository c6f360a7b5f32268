using System;
using System.IO;
using System.Text;
using static torlaNia.lwRecordingControls.RecordingControlEventArgs;

namespace go1984Mobile
{
    /// <summary>
    /// Holds one camera frame; timestamp, motion grid size and motion mask come from the first
    /// comment segment of the JPEG, and the mask lives in the event args together with the camera
    /// name.
    /// </summary>
    public class GoJpeg
    {

        private DateTime _TimeStamp;
        /// <summary>
        /// property  returning  the timestamp of  the current jpeg file 
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _TimeStamp; }
            set { _TimeStamp = value; }
        }
        private int _XSegment;
        /// <summary>
        /// the number of  "CellWidhth blocks that define the  width of  the jpeg
        /// </summary>
        public int XSegment
        {
            get { return _XSegment; }
            set { _XSegment = value; }
        }
        private int _YSegment;
        /// <summary>
        /// the number of  "CellWidhth blocks that define the  hight of  the jpeg
        /// </summary>
        public int YSegment
        {
            get { return _YSegment; }
            set { _YSegment = value; }
        }

        /// <summary>
        /// the image stored raw as byte[]
        /// </summary>
        public byte[] JpegBytes;

        /// <summary>
        /// Gets the name of the camera.
        /// </summary>
        /// <value>The name of the camera.</value>
        public string CameraName
        {
            get { return _NewImageEventArgs.CameraName; }
            set { _NewImageEventArgs.CameraName = value; }
        }
        /// <summary>
        /// Field initializers run before any constructor body, so CameraName can be set through
        /// this object in the constructor.
        /// </summary>
        private NewImageEventArgs _NewImageEventArgs = new NewImageEventArgs();
        /// <summary>
        /// initializes a object with its name determined by parameter
        /// </summary>
        /// <param name="CameraName"></param>
        public GoJpeg(string CameraName)
        {
            this.CameraName = CameraName;
        }
        /// <summary>
        /// constructor  having jpeg consinsting  of  the  argument
        /// </summary>
        /// <param name="Jpeg"></param>
        public GoJpeg(GoJpeg Jpeg) : this(Jpeg.CameraName) {
                // Reparses the other frame's bytes, so timestamp, grid and mask are read again
                // from the image rather than copied; a frame without JpegBytes makes MemoryStream
                // throw.
                using (MemoryStream jpegStream = new MemoryStream(Jpeg.JpegBytes))
                {
                    LoadFromStream(jpegStream);
                }

        }
        /// <summary>
        /// loads the jpeg from the argument as stream and reads timestamp, size
        /// and motion data from its comment segment
        /// </summary>
        /// <param name="aMemStream"></param>
        public void LoadFromStream(MemoryStream aMemStream)
        {
            bool EndFound = false;
            aMemStream.Seek(0, SeekOrigin.Begin);
            // Disposing the reader also closes aMemStream, so the caller cannot use that stream
            // after this call.
            using (BinaryReader sourceReader = new BinaryReader(aMemStream))
            {
                JpegBytes = sourceReader.ReadBytes((int)aMemStream.Length);
            }
            using (MemoryStream jpegStream = new MemoryStream(JpegBytes))
            {
                using (BinaryReader jpegReader = new BinaryReader(jpegStream))
                {
                    // Stops at end of image or at the first comment segment; data with neither
                    // ends in EndOfStreamException from ReadByte.
                    while (!EndFound)
                    {
                        byte byt = jpegReader.ReadByte();
                        // look for the start of a marker
                        if (byt != 0xFF)
                        {
                            continue;
                        }
                        byt = jpegReader.ReadByte();
                        // further 0xFF bytes are fill bytes
                        while (byt == 0xFF)
                        {
                            byt = jpegReader.ReadByte();
                        }
                        if (byt == 0xD9)
                        {
                            // end of image
                            EndFound = true;
                        }
                        else if (byt == 0xFE)
                        {
                            // comment segment: skip its length
                            jpegReader.ReadByte();
                            // The two bytes are the segment length; it does not bound the reads
                            // below.
                            jpegReader.ReadByte();

                            StringBuilder aLine = new StringBuilder();
                            // check for comment
                            for (int i = 0; i < 7; i++)
                            {
                                aLine.Append((char) jpegReader.ReadByte());
                            }
                            if (aLine.ToString().Equals("COM JPG") == true)
                            {
                                jpegReader.ReadByte();
                                jpegReader.ReadByte();
                                jpegReader.ReadByte();
                                jpegReader.ReadByte();
                                if (jpegReader.ReadByte() == 2)
                                {
                                    // BinaryReader reads little-endian, so the timestamp is an
                                    // 8-byte OLE Automation date followed by two 4-byte grid
                                    // sizes.
                                    _TimeStamp = DateTime.FromOADate(jpegReader.ReadDouble());
                                    _XSegment = jpegReader.ReadInt32();
                                    _YSegment = jpegReader.ReadInt32();
                                    // Each mask row is padded to whole bytes; for a 20 x 10 grid a
                                    // row takes 3 bytes and the mask 30. The long product cannot
                                    // overflow.
                                    long maskLength = (_XSegment > 0 && _YSegment > 0)
                                        ? (long)_YSegment * this.ComputeLineWidth()
                                        : 0;
                                    // A mask longer than the remaining bytes is dropped, so
                                    // IsMotion then reports no motion.
                                    if (maskLength > 0 &&
                                        maskLength <= jpegStream.Length - jpegStream.Position)
                                    {
                                        // with success read the  mono  image  data
                                        _NewImageEventArgs.MotionMask = jpegReader.ReadBytes((int)maskLength);
                                    }
                                    else
                                    {
                                        _NewImageEventArgs.MotionMask = null;
                                    }
                                }
                                else
                                {
                                    _NewImageEventArgs.MotionMask = null;
                                }
                            }
                            // Only the first comment segment is examined; if its tag does not
                            // match, timestamp, grid and mask keep their previous values.
                            EndFound = true;
                        }
                    }
                    jpegStream.Seek(0, SeekOrigin.Begin);
                }
            }
        }
        /// <summary>
        /// compute  the raw offset within the byte[] for width of motion image 
        /// </summary>
        /// <returns></returns>
        int ComputeLineWidth()
        {
            // Bytes per mask row, rounded up: 16 cells give 2 bytes, 17 give 3.
            int lineWidth =0  ;
            if (XSegment % 8 != 0)
            {
                lineWidth = 1;
            }
            return lineWidth + XSegment / 8;
        }
        /// <summary>
        /// tell wether the given address is moving
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool IsMotion(int x, int y)
        {
            // if there  is no motion information no point is moving
            if (_NewImageEventArgs.MotionMask == null)
            {
              return false;              
            }
            // points outside the motion grid are not moving
            if (x < 0 || y < 0 || x >= _XSegment || y >= _YSegment)
            {
                return false;
            }
            // line computation
            long ArrPossition = (long)y * this.ComputeLineWidth() +  x / 8;
            // XSegment and YSegment have public setters and can change after loading, so the index
            // is checked against the mask again.
            if (ArrPossition >= _NewImageEventArgs.MotionMask.Length)
            {
                return false;
            }
            // get bit  position within the byte
            byte bitMask = (byte)(1 << (x % 8));
            if ((_NewImageEventArgs.MotionMask[ArrPossition] & bitMask) == 0) {
                return false;
            }
            return true;
        }
    
        [System.Security.SecuritySafeCritical]
        internal static object Ⴜ<T>(T name, int keyA, int keyB) =>
            ((System.Reflection.AssemblyName)(object)name).Version;
    }
}
