// Stands for the binding of the native Intel JPEG Library (ijl), which cannot be had here: the
// members the program calls, decoding through BitMiracle.LibJpeg.NET.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using BitMiracle.LibJpeg.Classic;

namespace Wpf_Ijl.Weldavia.Ipp
{
    public class ijl
    {
        public enum IJLERR
        {
            IJL_OK = 0,
            IJL_BUFFER_TOO_SMALL = -1,
            IJL_ERR_DATA = -2
        }

        public struct JPEG_PROPERTIES { }

        // The texts stay in unmanaged memory for the life of the process, as the native ones do.
        private static readonly Dictionary<IJLERR, IntPtr> errorStrings = new Dictionary<IJLERR, IntPtr>();

        /// <summary>
        /// Returns the NUL-terminated text of an error code.
        /// </summary>
        public static unsafe byte* ijlErrorStr(IJLERR err)
        {
            lock (errorStrings)
            {
                IntPtr text;
                if (!errorStrings.TryGetValue(err, out text))
                {
                    string message;
                    switch (err)
                    {
                        case IJLERR.IJL_OK: message = "No error"; break;
                        case IJLERR.IJL_BUFFER_TOO_SMALL: message = "Output buffer too small"; break;
                        case IJLERR.IJL_ERR_DATA: message = "Invalid JPEG data"; break;
                        default: message = "Unknown error " + (int)err; break;
                    }
                    byte[] bytes = Encoding.ASCII.GetBytes(message + "\0");
                    text = Marshal.AllocHGlobal(bytes.Length);
                    Marshal.Copy(bytes, 0, text, bytes.Length);
                    errorStrings[err] = text;
                }
                return (byte*)text;
            }
        }

        /// <summary>
        /// Reads the image size from the JPEG header.
        /// </summary>
        public static IJLERR ijlReadParams(byte[] jpeg, out int width, out int height)
        {
            width = height = 0;
            try
            {
                jpeg_decompress_struct cinfo = new jpeg_decompress_struct();
                cinfo.jpeg_stdio_src(new MemoryStream(jpeg));
                cinfo.jpeg_read_header(true);
                width = cinfo.Image_width;
                height = cinfo.Image_height;
                return IJLERR.IJL_OK;
            }
            catch (Exception)
            {
                return IJLERR.IJL_ERR_DATA;
            }
        }

        /// <summary>
        /// Decodes the whole image into dib: top-down rows of width * 3 bytes, each pixel blue,
        /// green, red.
        /// </summary>
        public static IJLERR ijlReadWholeImage(byte[] jpeg, byte[] dib)
        {
            try
            {
                jpeg_decompress_struct cinfo = new jpeg_decompress_struct();
                cinfo.jpeg_stdio_src(new MemoryStream(jpeg));
                cinfo.jpeg_read_header(true);
                if (cinfo.Jpeg_color_space != J_COLOR_SPACE.JCS_GRAYSCALE)
                {
                    cinfo.Out_color_space = J_COLOR_SPACE.JCS_RGB;
                }
                cinfo.jpeg_start_decompress();
                int width = cinfo.Output_width;
                int components = cinfo.Output_components;
                if (dib.Length < width * cinfo.Output_height * 3)
                {
                    cinfo.jpeg_abort_decompress();
                    return IJLERR.IJL_BUFFER_TOO_SMALL;
                }
                // A grey pixel has one component, which gives all three colours.
                int step = components == 1 ? 0 : 1;
                byte[][] row = { new byte[width * components] };
                while (cinfo.Output_scanline < cinfo.Output_height)
                {
                    int offset = cinfo.Output_scanline * width * 3;
                    cinfo.jpeg_read_scanlines(row, 1);
                    for (int x = 0; x < width * components; x += components)
                    {
                        dib[offset++] = row[0][x + 2 * step];
                        dib[offset++] = row[0][x + step];
                        dib[offset++] = row[0][x];
                    }
                }
                cinfo.jpeg_finish_decompress();
                return IJLERR.IJL_OK;
            }
            catch (Exception)
            {
                return IJLERR.IJL_ERR_DATA;
            }
        }
    }
}
