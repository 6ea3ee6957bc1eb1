using System;
using pdftron.Common;

namespace pdftron.PDF.PDFUA
{
    /// <summary>
    /// The main interface for PDF/UA conversion and validation.
    /// </summary>
    //
    // This class is used as the API for PDF/UA conformance converting.
    public class PDFUAConformance: IDisposable
    {
        /// <summary>
        /// Specifies a minimum level of PDF/UA conformance that must be satisfied.
        /// </summary>
        public enum Level
        {
            /// <summary>
            /// Numbered from 0, unlike the option enums in this namespace that start at 1.
            /// </summary>
            e_UA_Level1 = 0,
        };

        /// <summary>
        /// The constructor.
        /// </summary>
        public PDFUAConformance()
        {
            // The native object is created, and its handle is written into m_impl through the ref.
            PDFNetException.REX( PDFNetPINVOKE.TRN_PDFUAConformanceCreate(ref m_impl) );
        }

        // Constructor used for passing impl ptr. Used by low level APIs.
        public PDFUAConformance(IntPtr impl_ptr)
        {
            // Takes ownership of the given handle. Destroy and the finalizer release it, so it
            // should not also be released elsewhere.
            m_impl = impl_ptr;
        }

        // Used internally to create managed objects which wrap an internal implementation.
        public static PDFUAConformance CreateInternal(IntPtr imp)
        {
            return new PDFUAConformance(imp);
        }

        // Used internally to get the handle.
        internal IntPtr GetHandleInternal()
        {
            return m_impl;
        }

        internal IntPtr m_impl = IntPtr.Zero;

        /// <summary>
        /// The destructor.
        /// </summary>
        ~PDFUAConformance()
        {
            // The finalizer takes the same path as Dispose.
            Dispose(false);
        }

        /// <summary>
        /// Dispose pattern
        /// </summary>
        public void Dispose()
        {
            // The finalizer is not suppressed. It still runs later, but Destroy then finds m_impl
            // already zero and does nothing.
            Dispose(true);
        }

        /// <summary>
        /// Releases the internal implementation object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // disposing is not consulted. Both paths release only the native object.
            Destroy();
        }

        /// <summary>
        /// Destroy internal implementation detail object.
        /// </summary>
        /// <remarks>
        /// You should rarely need to call this method explicitly, and most users can
        /// completely ignore it. However, in some cases it is useful to be able to explicitly
        /// free up the internal implementation object to release resources before this PDFUAConformance
        /// has been finalized.
        /// 
        /// A typical example is when an application needs to limit the total memory used by the
        /// PDFNet, and this PDFUAConformance is no longer needed. Calling this method frees up the internal
        /// resources so that they can be accounted for against the limit when creating new objects.
        /// </remarks>
        public void Destroy()
        {
            if (m_impl != IntPtr.Zero)
            {
                // m_impl is cleared before the native destroy. A repeated call, or the later
                // finalizer, then sees IntPtr.Zero and skips, even if the destroy reported an
                // error.
                IntPtr tmp = m_impl;
                m_impl = IntPtr.Zero;
                PDFNetException.REX( PDFNetPINVOKE.TRN_PDFUAConformanceDestroy(tmp) );
            }
            // Keeps this object from being finalized while the native destroy is still running.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Converts an input document to a PDF/UA conformance level.
        /// </summary>
        ///
        /// The modified PDF document will pass validation for the given
        /// conformance level
        /// @note that this conversion is not reversible! (e.g. once converted
        /// to PDF/UA, the original file will not be possible to recover)
        ///
        /// @param src_file The input document to convert.
        /// @param dest_file The output document conformance converted.
        public void AutoConvert(string src_file, string dest_file)
        {
            // Passes a fresh default options object rather than null.
            PDFUAOptions options = new PDFUAOptions();
            AutoConvert(src_file, dest_file, options);
        }

        /// <summary>
        /// Converts an input document to a PDF/UA conformance level.
        /// </summary>
        ///
        /// The modified PDF document will pass validation for the given
        /// conformance level
        /// @note that this conversion is not reversible! (e.g. once converted
        /// to PDF/UA, the original file will not be possible to recover)
        ///
        /// @param src_file The input document to convert.
        /// @param dest_file The output document conformance converted.
        public void AutoConvert(string src_file, string dest_file, PDFUAOptions options)
        {
            // A null options object becomes a zero handle wrapped in TRN_OptionBase.
            TRN_OptionBase i_options = new TRN_OptionBase(options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero);
            pdftronprivate.trn.UString in_src_file = pdftronprivate.trn.UString.ConvertToUString(src_file);
            pdftronprivate.trn.UString in_dest_file = pdftronprivate.trn.UString.ConvertToUString(dest_file);
            // Uses the handle held in m_impl, which Destroy sets to IntPtr.Zero.
            PDFNetException.REX(PDFNetPINVOKE.TRN_PDFUAConformanceAutoConvert(m_impl, in_src_file.mp_impl, in_dest_file.mp_impl, i_options));
            GC.KeepAlive(in_src_file);
            GC.KeepAlive(in_dest_file);
            GC.KeepAlive(options);
            // Keeps this object, and so m_impl, alive until the native conversion has returned.
            GC.KeepAlive(this);
        }
	}
}
