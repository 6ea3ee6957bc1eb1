using System;
using pdftron.Common;

namespace pdftron.SDF
{
    /// <summary>
    /// A security handler: the scheme that encrypts and decrypts a document.
    /// </summary>
    public class SecurityHandler : IDisposable
    {
        /// <summary>
        /// The codes of the built-in security handlers. A custom handler identifies itself by a
        /// code greater than all of them.
        /// </summary>
        public enum AlgorithmType
        {
            e_Null = 0,
            e_RC4_40 = 1,
            e_RC4_128 = 2,
            e_AES = 3,
            e_AES_256 = 4
        }

        internal IntPtr mp_handler = IntPtr.Zero;

        protected SecurityHandler()
        {
        }

        ~SecurityHandler()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            Destroy();
        }

        public void Destroy()
        {
            if (mp_handler != IntPtr.Zero)
            {
                IntPtr temp = mp_handler; mp_handler = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_SecurityHandlerDestroy(temp));
            }
            GC.KeepAlive(this);
        }
    }
}
