using System;
using System.Text;

namespace Wpf_Ijl
{
    // Builds the byte arrays of the avi export
    public static class LWExtension
    {
        // Appends the raw bytes of value, fields in declaration order
        public static unsafe byte[] Append<T>( byte[] a, T value ) where T : unmanaged
        {
            byte[] result = new byte[a.Length + sizeof( T )];
            Buffer.BlockCopy( a, 0, result, 0, a.Length );
            byte* p = (byte*)&value;
            for ( int i = 0; i < sizeof( T ); i++ )
                result[a.Length + i] = p[i];
            return result;
        }

        // Appends the text as ASCII, without length or terminator
        public static byte[] Append( byte[] a, string value )
        {
            byte[] text = Encoding.ASCII.GetBytes( value );
            byte[] result = new byte[a.Length + text.Length];
            Buffer.BlockCopy( a, 0, result, 0, a.Length );
            Buffer.BlockCopy( text, 0, result, a.Length, text.Length );
            return result;
        }
    }
}
