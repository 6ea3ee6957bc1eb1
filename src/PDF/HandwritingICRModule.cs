using System;
using pdftron.Common;
using pdftronprivate.sdf;

namespace pdftron.PDF
{
    /// <summary>
    /// Options class for HandwritingICRModule functions.
    /// </summary>
    public class HandwritingICROptions : OptionsBase
    {
        /// <summary>
        /// Adds a set of exclusion regions for a specific page. 
        /// 
        /// HandwritingICR will not extract text from any region contained within these boundaries.
        /// </summary>
        /// <param name="regions">Exclusion regions</param>
        /// <param name="pageNum">One-based page number. Must be at least 1.</param>
        /// <returns>Self, for chaining</returns>
        public HandwritingICROptions AddIgnoreZonesForPage(RectCollection regions, int pageNum)
        {
            // Callers pass one-based page numbers, but the stored index is zero-based: page 1 is
            // stored at 0, page 5 at 4. A pageNum of 0 would become -1.
            insertRectCollection("ExclusionZones", regions, pageNum-1);
            return this;
        }

        /// <summary>
        /// Adds a set of inclusion regions for a specific page. 
        /// 
        /// HandwritingICR will only extract text from regions contained within these boundaries.
        /// </summary>
        /// <param name="regions">Inclusion regions</param>
        /// <param name="pageNum">One-based page number. Must be at least 1.</param>
        /// <returns>Self, for chaining</returns>
        public HandwritingICROptions AddInclusionZonesForPage(RectCollection regions, int pageNum)
        {
            // Same one-based to zero-based shift as above. Inclusion regions go under a separate
            // key from exclusion regions.
            insertRectCollection("InclusionZones", regions, pageNum - 1);
            return this;
        }

        /// <summary>
        /// Gets the processing range
        /// </summary>
        /// <returns>Processing range</returns>
        public string GetPages()
        {
            SDF.Obj val = this.mDict.FindObj("Pages");
            if (val != null && !val.IsNull())
            {
                // Returns an empty string when no page range has been set.
                return val.GetAsPDFText();
            }
            return "";
        }

        /// <summary>
        /// Sets the page range for processing. (e.g., "1-10" or "7" or "4-6, 9")
        /// </summary>
        /// <param name="value">Page range</param>
        /// <returns>Self, for chaining</returns>
        public HandwritingICROptions SetPages(string value)
        {
            PutText("Pages", value);
            return this;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HandwritingICROptions"/> class.
        /// </summary>
        public HandwritingICROptions()
            : base()
        {
        }
    }

    /// <summary>
    /// Main API for the Handwriting ICR Module APIs.
    /// </summary>
    public static class HandwritingICRModule
    {
        /// <summary>
        /// Returns true if the module is available. A module is only available
        /// if its resources are present, and as such availability checking must be used
        /// before using any module APIs.
        /// </summary>
        /// <returns>True if the HandwritingICR is available on this platform.</returns>
        public static bool IsModuleAvailable()
        {
            // The native call reports availability through this ref. The value starts as false.
            bool ret = false;
            PDFNetException.REX( PDFNetPINVOKE.TRN_HandwritingICRModuleIsModuleAvailable(ref ret) );
            return ret;
        }

        /// <summary>
        /// Gets a JSON string containing the text extraction result
        /// after handwriting OCR is performed.
        /// </summary>
        /// <param name="src">PDF document for extraction</param>
        /// <param name="options">A set of options which affect the OCR behaviour.
        /// See HandwritingICROptions.</param>
        /// <returns>The JSON-encoded OCR text extraction results.</returns>
        public static string GetICRJsonFromPDF(PDFDoc src, HandwritingICROptions options)
        {
            // Starts as an empty native string. The native call writes its result handle through
            // the ref.
            pdftronprivate.trn.UString out_result_json = new pdftronprivate.trn.UString();
            // A null options object is sent as IntPtr.Zero.
            IntPtr iOptions = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
            PDFNetException.REX( PDFNetPINVOKE.TRN_HandwritingICRModuleGetICRJsonFromPDFWithOptsObj((src).mp_doc, iOptions, ref out_result_json.mp_impl) );
            GC.KeepAlive(src);
            GC.KeepAlive(options);
            // Converts the result to a managed string and frees the native string in one step, so
            // the UString must not be used afterwards.
            return out_result_json.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        /// Gets a JSON string containing the text extraction result
        /// after handwriting OCR is performed.
        /// </summary>
        /// <param name="src">PDF document for extraction</param>
        /// <returns>The JSON-encoded OCR text extraction results.</returns>
        public static string GetICRJsonFromPDF(PDFDoc src)
        {
            return GetICRJsonFromPDF(src, null);
        }

        /// <summary>
        /// Replaces the word text annotations on a PDF document with new text.
        /// The input JSON structure is similar to the output of
        /// HandwritingICRModule.GetICRJsonFromPDF.
        /// </summary>
        /// <param name="dst">PDF document to apply change</param>
        /// <param name="json">JSON with new text</param>
        public static void ApplyICRJsonToPDF(PDFDoc dst, string json)
        {
            // The JSON is converted to a native string and kept alive until the call returns.
            pdftronprivate.trn.UString in_json = pdftronprivate.trn.UString.ConvertToUString(json);
            PDFNetException.REX( PDFNetPINVOKE.TRN_HandwritingICRModuleApplyICRJsonToPDF((dst).mp_doc, in_json.mp_impl) );
            GC.KeepAlive(dst);
            GC.KeepAlive(in_json);
        }

        /// <summary>
        /// Processes the PDF using HandwritingICR.
        /// </summary>
        /// <param name="dst">PDF document on which to perform handwriting OCR processing</param>
        /// <param name="options">A set of options which affect the OCR behaviour.
        /// See HandwritingICROptions.</param>
        public static void ProcessPDF(PDFDoc dst, HandwritingICROptions options)
        {
            // A null options object is sent as IntPtr.Zero. The one-argument overload relies on
            // this.
            IntPtr iOptions = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
            PDFNetException.REX( PDFNetPINVOKE.TRN_HandwritingICRModuleProcessPDFWithOptsObj((dst).mp_doc, iOptions) );
            GC.KeepAlive(dst);
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Processes the PDF using HandwritingICR.
        /// </summary>
        /// <param name="dst">PDF document on which to perform handwriting OCR processing</param>
        public static void ProcessPDF(PDFDoc dst)
        {
            ProcessPDF(dst, null);
        }
    }
}
