using System;
using pdftron.Common;
using pdftronprivate.trn;

namespace pdftron.PDF
{
    /// <summary>
    /// A PDF document, opened from a file or made by a job.
    /// </summary>
    public class PDFDoc : IDisposable
    {
        internal IntPtr mp_doc = IntPtr.Zero;

        internal PDFDoc(IntPtr impl_ptr)
        {
            mp_doc = impl_ptr;
        }

        /// <summary>
        /// Opens the PDF at path; a missing or broken file throws.
        /// </summary>
        public PDFDoc(string path)
        {
            UString path_ustring = UString.ConvertToUString(path);
            PDFNetException.REX(PDFNetPINVOKE.TRN_PDFDocCreateFromFilePath(path_ustring.mp_impl, ref mp_doc));
            GC.KeepAlive(path_ustring);
        }

        ~PDFDoc()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            Close();
        }

        public void Close()
        {
            if (mp_doc != IntPtr.Zero)
            {
                IntPtr temp = mp_doc; mp_doc = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_PDFDocDestroy(temp));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Writes the document to path, with its content streams uncompressed.
        /// </summary>
        public void Save(string path)
        {
            UString path_ustring = UString.ConvertToUString(path);
            PDFNetException.REX(PDFNetPINVOKE.TRN_PDFDocSave(mp_doc, path_ustring.mp_impl));
            GC.KeepAlive(path_ustring);
            GC.KeepAlive(this);
        }
    }
}
