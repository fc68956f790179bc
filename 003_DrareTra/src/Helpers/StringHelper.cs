using System.Text;

namespace DrareTra.Helpers
{
    public class StringHelper
    {
        /// <summary>
        /// UTF-8 bytes with a closing NUL, as a C string argument (libvlc) reads them.
        /// </summary>
        public static byte[] ToUtf8(string str)
        {
            return Encoding.UTF8.GetBytes((str ?? string.Empty) + "\0");
        }
    }
}
