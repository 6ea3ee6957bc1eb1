using System;
using System.Runtime.InteropServices;

namespace pdftron.Common
{
    /// <summary>
    /// The exception thrown when a native call reports an error.
    /// </summary>
    public class PDFNetException : Exception
    {
        /// <summary>
        /// Creates the exception with the native error's message.
        /// </summary>
        public PDFNetException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Throws when a native call returned an error: a non-zero result points to the error's
        /// UTF-8 message.
        /// </summary>
        public static void REX(IntPtr result)
        {
            if (result != IntPtr.Zero)
            {
                throw new PDFNetException(Marshal.PtrToStringUTF8(result));
            }
        }
    }
}
