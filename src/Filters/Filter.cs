/*
 * Wraps a native stream handle kept in mp_imp. StdFile's constructor opens a file natively and
 * stores the handle there. Dispose, the finalizer and Destroy all release it through Destroy,
 * which frees the handle once.
 */
using System;
using pdftron.Common;
using pdftronprivate.trn;

namespace pdftron.Filters
{
    /// <summary>
    /// A stream that the jobs read from or write to.
    /// </summary>
    public class Filter : IDisposable
    {
        internal IntPtr mp_imp = IntPtr.Zero;

        ~Filter()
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
            if (mp_imp != IntPtr.Zero)
            {
                // The field is zeroed before the native call, so a second Destroy, or the
                // finalizer after Dispose, finds zero and skips the native release.
                IntPtr temp = mp_imp; mp_imp = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_FilterDestroy(temp));
            }
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// A file stream. Disposing it closes the file.
    /// </summary>
    public class StdFile : Filter
    {
        public enum OpenMode
        {
            e_read_mode = 0,
            e_write_mode = 1
        }

        public StdFile(string path, OpenMode mode)
        {
            UString path_ustring = UString.ConvertToUString(path);
            PDFNetException.REX(PDFNetPINVOKE.TRN_FilterCreateStdFile(path_ustring.mp_impl, mode, ref mp_imp));
            // Keeps the converted path alive until the native call returns, so its finalizer
            // cannot free the native string while the call is still using it.
            GC.KeepAlive(path_ustring);
        }
    }
}
