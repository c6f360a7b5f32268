using System.Runtime.InteropServices;

namespace Wpf_Ijl
{
    // The avi file structures as written to disk: FOURCCs byte by byte, DWORDs as uint

    // "RIFF"/"LIST" fourcc, size, list type
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct AVIList
    {
        public byte fcc0, fcc1, fcc2, fcc3;
        public uint size;
        public byte type0, type1, type2, type3;
    }

    // "avih" main header
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct AVIHeader
    {
        public uint dwMicroSecPerFrame;
        public uint dwMaxBytesPerSec;
        public uint dwPaddingGranularity;
        public uint dwFlags;
        public uint dwTotalFrames;
        public uint dwInitialFrames;
        public uint dwStreams;
        public uint dwSuggestedBufferSize;
        public uint dwWidth;
        public uint dwHeight;
        public uint dwReserved1, dwReserved2, dwReserved3, dwReserved4;
    }

    // "strh" stream header
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct AVIStreamHeader
    {
        public byte fccType0, fccType1, fccType2, fccType3;
        public byte fccHandler0, fccHandler1, fccHandler2, fccHandler3;
        public uint dwFlags;
        public uint dwPriorityLanguage;
        public uint dwInitialFrames;
        public uint dwScale;
        public uint dwRate;
        public uint dwStart;
        public uint dwLength;
        public uint dwSuggestedBufferSize;
        public uint dwQuality;
        public uint dwSampleSize;
        // the frame rectangle, 4 shorts
        public uint rcFrame0, rcFrame1;
    }

    // "strf" format: BITMAPINFOHEADER with the JPEG extension
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct AVIStreamInfo
    {
        public uint biSize;
        public uint biWidth;
        public uint biHeight;
        // biPlanes in the low word, biBitCount in the high word
        public uint biPlanesBitCount;
        public byte biCompression0, biCompression1, biCompression2, biCompression3;
        public uint biSizeImage;
        public uint biXPelsPerMeter;
        public uint biYPelsPerMeter;
        public uint biClrUsed;
        public uint biClrImportant;
        public uint biExtDataOffset;
        public uint jpegSize;
        public uint jpegProcess;
        public uint jpegColorSpaceId;
        public uint jpegBitsPerSample;
        public uint jpegHSubSampling;
        public uint jpegVSubSampling;
    }

    // "LIST" .... "strl" with its "strh" and "strf" chunks
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct AVIStreamHeaderChunk
    {
        public AVIList list;
        public byte strh0, strh1, strh2, strh3;
        public uint strhSize;
        public AVIStreamHeader streamHeader;
        public byte strf0, strf1, strf2, strf3;
        public uint strfSize;
        public AVIStreamInfo format;
    }

    // "LIST" .... "hdrl" with the "avih" chunk and the stream list
    [StructLayout( LayoutKind.Sequential, Pack = 1 )]
    public struct AVIHeaderChunk
    {
        public AVIList list;
        public byte avih0, avih1, avih2, avih3;
        public uint avihSize;
        public AVIHeader mainHeader;
        public AVIStreamHeaderChunk streamList;
    }
}
