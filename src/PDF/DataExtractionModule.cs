using System;

using pdftron;
using pdftron.Common;
using pdftron.Filters;
using pdftronprivate.trn;

namespace pdftron.PDF
{
    /// <summary>
    /// Utilities for data extraction &amp; AI/ML applications
    /// </summary>
    public static class DataExtractionModule
    {
        /// <summary>
        /// Specifies the engine to use for data extraction
        /// </summary>
        public enum DataExtractionEngine
        {
            /// <summary>
            /// Tabular data extraction
            /// </summary>
            e_tabular = 0,

            /// <summary>
            /// Form data extraction
            /// </summary>
            e_form,

            /// <summary>
            /// Document structure data extraction
            /// </summary>
            e_doc_structure,

            /// <summary>
            /// Form key-value data extraction
            /// </summary>
            e_form_key_value,

            /// <summary>
            /// Generic key-value data extraction
            /// </summary>
            e_generic_key_value,

            /// <summary>
            /// Document classification
            /// </summary>
            e_doc_classification
        }

        /// <summary>
        /// Check if there is a valid patch loaded to the DataExtractionModule
        /// </summary>
        /// <param name="engine">The data extraction engine to check</param>
        public static bool IsModuleAvailable(DataExtractionEngine engine)
        {
            bool is_available = false;
            // REX turns a failing native result into a thrown exception, so the return below is
            // reached only after a successful call. The false default is what is returned if the
            // native side leaves the flag untouched.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleIsModuleAvailable(engine, ref is_available));
            return is_available;
        }

        /// <summary>
        /// Extract data from a PDF document into a JSON string
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="engine">The data extraction engine to use to extract data</param>
        public static String ExtractData(String input_pdf_file, DataExtractionEngine engine)
        {
            UString output_json = new UString();
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            // A zero options handle here is the same call the options overload makes when given
            // null. That keeps both overloads on one native entry point.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractDataAsStringWithOptsObj(input_pdf_file_ustring.mp_impl, engine, System.IntPtr.Zero, ref output_json.mp_impl));
            // Only the raw native handle goes to the call, so nothing else keeps the managed
            // wrapper reachable. KeepAlive stops its finalizer from freeing the native string
            // while the native call may still be reading it.
            GC.KeepAlive(input_pdf_file_ustring);
            // The native side filled output_json's handle through the ref argument. This converts
            // the result to a managed string and releases the native one, so output_json must not
            // be used after this line.
            return output_json.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        /// Extract data from a PDF document into a JSON string
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="engine">The data extraction engine to use to extract data</param>
        /// <param name="options">Configures additional options for the data extraction engine</param>
        public static String ExtractData(String input_pdf_file, DataExtractionEngine engine, DataExtractionOptions options)
        {
            UString output_json = new UString();
            // A null options object becomes a zero handle instead of throwing, so callers may pass
            // null to get the same result as the overload without options.
            IntPtr options_impl = (options) == null ? System.IntPtr.Zero : options.GetInternalObj().mp_obj;
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractDataAsStringWithOptsObj(input_pdf_file_ustring.mp_impl, engine, options_impl, ref output_json.mp_impl));
            // KeepAlive holds the options wrapper alive until the native call returns, because
            // only its raw handle was passed. It comes before the path's KeepAlive, but order does
            // not matter as long as both follow the call.
            GC.KeepAlive(options);
            GC.KeepAlive(input_pdf_file_ustring);
            return output_json.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        /// Extract data from a PDF document into a JSON file
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="output_json_file">The path to the JSON output file on disk</param>
        /// <param name="engine">The data extraction engine to use to extract data</param>
        public static void ExtractData(String input_pdf_file, String output_json_file, DataExtractionEngine engine)
        {
            UString output_json_file_ustring = UString.ConvertToUString(output_json_file);
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            // Both path strings must outlive the native call, because only their handles are
            // passed. That is why both are kept alive after it.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractDataWithOptsObj(input_pdf_file_ustring.mp_impl, output_json_file_ustring.mp_impl, engine, System.IntPtr.Zero));
            GC.KeepAlive(input_pdf_file_ustring);
            GC.KeepAlive(output_json_file_ustring);
        }

        /// <summary>
        /// Extract data from a PDF document into a JSON file
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="output_json_file">The path to the JSON output file on disk</param>
        /// <param name="engine">The data extraction engine to use to extract data</param>
        /// <param name="options">Configures additional options for the data extraction engine</param>
        public static void ExtractData(String input_pdf_file, String output_json_file, DataExtractionEngine engine, DataExtractionOptions options)
        {
            // The options handle is read before the strings are converted. Any order works, since
            // every wrapper is kept alive until after the call.
            IntPtr options_impl = (options) == null ? System.IntPtr.Zero : options.GetInternalObj().mp_obj;
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            UString output_json_file_ustring = UString.ConvertToUString(output_json_file);
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractDataWithOptsObj(input_pdf_file_ustring.mp_impl, output_json_file_ustring.mp_impl, engine, options_impl));
            GC.KeepAlive(options);
            GC.KeepAlive(input_pdf_file_ustring);
            GC.KeepAlive(output_json_file_ustring);
        }

        /// <summary>
        /// Analyze a document and add form WidgetAnnot's for detected form fields. The PDFDoc object must be initialized and
        /// not modified before calling this function.
        /// </summary>
        /// <param name="doc">A PDFDoc containing the document for form field detection.</param>
        public static void DetectAndAddFormFieldsToPDF(PDFDoc doc)
        {
            // doc is dereferenced with no null check, so a null doc throws here before any native
            // work starts. Unlike the other methods there is no KeepAlive on doc, so the caller's
            // own reference must keep it alive.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleDetectAndAddFormFieldsToPDFWithOptsObj(doc.mp_doc, System.IntPtr.Zero));
        }

        /// <summary>
        /// Analyze a document and add form WidgetAnnot's for detected form fields. The PDFDoc object must be initialized and
        /// not modified before calling this function.
        /// </summary>
        /// <param name="doc">A PDFDoc containing the document for form field detection.</param>
        /// <param name="options">Configures additional options for the data extraction engine</param>
        public static void DetectAndAddFormFieldsToPDF(PDFDoc doc, DataExtractionOptions options)
        {
            IntPtr options_impl = (options) == null ? System.IntPtr.Zero : options.GetInternalObj().mp_obj;
            // Only options gets a KeepAlive below. The doc wrapper stays reachable through the
            // caller's reference, as in the overload without options.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleDetectAndAddFormFieldsToPDFWithOptsObj(doc.mp_doc, options_impl));
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Extract data from a PDF document and save it as an XLSX spreadsheet
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="output_xlsx_file">The target path for the output XLSX file</param>
        public static void ExtractToXLSX(String input_pdf_file, String output_xlsx_file)
        {
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            UString output_xlsx_file_ustring = UString.ConvertToUString(output_xlsx_file);
            // Passing a zero options handle gives the same behavior as calling the options
            // overload with null.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractToXLSXWithOptsObj(input_pdf_file_ustring.mp_impl, output_xlsx_file_ustring.mp_impl, System.IntPtr.Zero));
            GC.KeepAlive(input_pdf_file_ustring);
            GC.KeepAlive(output_xlsx_file_ustring);
        }

        /// <summary>
        /// Extract data from a PDF document and save it as an XLSX spreadsheet
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="output_xlsx_file">The target path for the output XLSX file</param>
        /// <param name="options">Configures additional options for the data extraction engine</param>
        public static void ExtractToXLSX(String input_pdf_file, String output_xlsx_file, DataExtractionOptions options)
        {
            IntPtr options_impl = (options) == null ? System.IntPtr.Zero : options.GetInternalObj().mp_obj;
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            UString output_xlsx_file_ustring = UString.ConvertToUString(output_xlsx_file);
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractToXLSXWithOptsObj(input_pdf_file_ustring.mp_impl, output_xlsx_file_ustring.mp_impl, options_impl));
            GC.KeepAlive(input_pdf_file_ustring);
            GC.KeepAlive(output_xlsx_file_ustring);
            // The options wrapper is kept alive last, but any position after the native call gives
            // the same protection.
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Extract data from a PDF document and save it as an XLSX spreadsheet
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="output_xlsx_stream">The filter stream to write the XLSX output to</param>
        public static void ExtractToXLSX(String input_pdf_file, Filter output_xlsx_stream)
        {
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            // A null stream becomes a zero handle rather than a NullReferenceException, so
            // handling the missing target is left to the native call and surfaces through REX.
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractToXLSXWithFilterAndOptsObj(input_pdf_file_ustring.mp_impl, (output_xlsx_stream == null) ? System.IntPtr.Zero : output_xlsx_stream.mp_imp, System.IntPtr.Zero));
            // The Filter wrapper owns the native stream the XLSX bytes are written to. Keeping it
            // alive stops the stream from being finalized during the write.
            GC.KeepAlive(output_xlsx_stream);
            GC.KeepAlive(input_pdf_file_ustring);
        }

        /// <summary>
        /// Extract data from a PDF document and save it as an XLSX spreadsheet
        /// </summary>
        /// <param name="input_pdf_file">The path to the PDF document on disk</param>
        /// <param name="output_xlsx_stream">The filter stream to write the XLSX output to</param>
        /// <param name="options">Configures additional options for the data extraction engine</param>
        public static void ExtractToXLSX(String input_pdf_file, Filter output_xlsx_stream, DataExtractionOptions options)
        {
            // Null options and a null stream are each mapped to a zero handle on their own. Either
            // one, or both, may be absent.
            IntPtr options_impl = (options) == null ? System.IntPtr.Zero : options.GetInternalObj().mp_obj;
            UString input_pdf_file_ustring = UString.ConvertToUString(input_pdf_file);
            PDFNetException.REX(PDFNetPINVOKE.TRN_DataExtractionModuleExtractToXLSXWithFilterAndOptsObj(input_pdf_file_ustring.mp_impl, (output_xlsx_stream == null) ? System.IntPtr.Zero : output_xlsx_stream.mp_imp, options_impl));
            GC.KeepAlive(output_xlsx_stream);
            GC.KeepAlive(options);
            GC.KeepAlive(input_pdf_file_ustring);
        }
    }
}
