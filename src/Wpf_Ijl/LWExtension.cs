using System;
using System.Text;

namespace Wpf_Ijl
{
    // Builds the byte arrays of the avi export
    public static class LWExtension
    {
        // Appends the raw bytes of value, fields in declaration order
        public static unsafe byte[] Append<T>( byte[] bytes, T value ) where T : unmanaged
        {
            byte[] result = new byte[bytes.Length + sizeof( T )];
            Buffer.BlockCopy( bytes, 0, result, 0, bytes.Length );
            byte* p = (byte*)&value;
            for ( int i = 0; i < sizeof( T ); i++ )
                result[bytes.Length + i] = p[i];
            return result;
        }

        // Appends the text as ASCII, without length or terminator
        public static byte[] Append( byte[] bytes, string value )
        {
            byte[] text = Encoding.ASCII.GetBytes( value );
            byte[] result = new byte[bytes.Length + text.Length];
            Buffer.BlockCopy( bytes, 0, result, 0, bytes.Length );
            Buffer.BlockCopy( text, 0, result, bytes.Length, text.Length );
            return result;
        }
    }
}
