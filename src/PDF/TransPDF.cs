using System;
using System.Runtime.InteropServices;
using pdftron.Common;
using pdftronprivate.sdf;

namespace pdftron.PDF
{
    /// <summary>
    /// Options for controlling translation operations
    /// </summary>
    public class TransPDFOptions : OptionsBase
    {
        /// <summary>
        /// Members are written as numbers under the "XLIFFVersion" key, so renumbering them changes
        /// what existing settings mean.
        /// </summary>
        public enum XLIFFVersion
        {
            e_xliff_version_1 = 1,
            e_xliff_version_2 = 2,
        }

        public TransPDFOptions()
            : base()
        { }

        /// <summary>
        /// Each getter reads its key from the options dictionary. It falls back to a fixed default
        /// when the key is absent or holds a null object. The default is only returned, never
        /// written into the dictionary.
        /// </summary>
        public int GetBatchSize()
        {
            SDF.Obj val = this.mDict.FindObj("BatchSize");
            if (val != null && !val.IsNull())
            {
                // Numbers are stored as doubles, and this cast truncates toward zero, so a stored
                // 20.9 reads back as 20.
                return (int)val.GetNumber();
            }
            return 20;
        }
        public TransPDFOptions SetBatchSize(int value)
        {
            PutNumber("BatchSize", value);
            return this;
        }

        /// <summary>
        /// Returns an empty string when no page range has been set.
        /// </summary>
        public string GetPages()
        {
            SDF.Obj val = this.mDict.FindObj("Pages");
            if (val != null && !val.IsNull())
            {
                return val.GetAsPDFText();
            }
            return "";
        }
        public TransPDFOptions SetPages(string value)
        {
            PutText("Pages", value);
            return this;
        }

        public bool GetResizeSingleLine()
        {
            SDF.Obj val = this.mDict.FindObj("ResizeSingleLine");
            if (val != null && !val.IsNull())
            {
                return val.GetBool();
            }
            return false;
        }
        public TransPDFOptions SetResizeSingleLine(bool value)
        {
            PutBool("ResizeSingleLine", value);
            return this;
        }

        public bool GetFlipPageContentsForBiDirectionalTranslations()
        {
            SDF.Obj val = this.mDict.FindObj("FlipPageContentsForBiDirectionalTranslations");
            if (val != null && !val.IsNull())
            {
                return val.GetBool();
            }
            return false;
        }
        public TransPDFOptions SetFlipPageContentsForBiDirectionalTranslations(bool value)
        {
            PutBool("FlipPageContentsForBiDirectionalTranslations", value);
            return this;
        }

        public string GetSourceLanguage()
        {
            SDF.Obj val = this.mDict.FindObj("SourceLanguage");
            if (val != null && !val.IsNull())
            {
                return val.GetAsPDFText();
            }
            // When unset, the source language reads back as "en".
            return "en";
        }
        public TransPDFOptions SetSourceLanguage(string value)
        {
            PutText("SourceLanguage", value);
            return this;
        }

        public XLIFFVersion GetXLIFFVersion()
        {
            SDF.Obj val = this.mDict.FindObj("XLIFFVersion");
            if (val != null && !val.IsNull())
            {
                // The stored number is cast directly, so whatever number was put under this key is
                // what comes back.
                return (XLIFFVersion)val.GetNumber();
            }
            return XLIFFVersion.e_xliff_version_1;
        }
        public TransPDFOptions SetXLIFFVersion(XLIFFVersion value)
        {
            PutNumber("XLIFFVersion", (int)value);
            return this;
        }
    }

    /// <summary>
    /// The TransPDF class provides methods for translating PDF documents and generating XLIFF files.
    /// </summary>
    public static class TransPDF
    {
        /// <summary>
        /// Extracts the translatable text and associated layout information in the given pdf document and stores it in the provided
        /// xliff Filter. The generated XLIFF can be used after translation by PDFTron automation solutions
        /// to recreate the document in the specified target language.
        /// <para>
        /// In addition to a standard XLIFF format tag, each "machine object" in the XLIFF document is associated with a 
        /// custom PridatiaDocumentPackageId tag. The PridatiaDocumentPackageId is an opaque string that is used by PDFTron tools to
        /// identify important document properties, as well as recreate the document after translation. 
        /// </para>
        /// <para>
        /// Note that user interface elements such as push-buttons and menu items are not handled by this algorithm.
        /// </para>
        /// </summary>
        /// <param name="input_output_pdf">input PDF which will be modified in place to add structure tags
        /// for each machine object that is encountered.</param>
        /// <param name="output_stream_for_xliff">stream for writing the corresponding xliff representation of the input_pdf.</param>
        /// <param name="options">options to control Translation operation</param>
        public static void ExtractXLIFFWithFilter(PDFDoc input_output_pdf, Filters.Filter output_stream_for_xliff, TransPDFOptions options)
        {
            // A null options object is sent as IntPtr.Zero. The overloads without options rely on
            // this.
            IntPtr i_options = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
            // Only raw handles reach the native call, so nothing else holds the managed wrappers
            // alive while it runs.
            PDFNetException.REX(PDFNetPINVOKE.TRN_TransPDFExtractXLIFFWithFilterWithOptsObj((input_output_pdf).mp_doc, output_stream_for_xliff.mp_imp, i_options));
            // Keeps each wrapper reachable until the native call has returned, so a finalizer
            // cannot release a handle that is still in use.
            GC.KeepAlive(input_output_pdf);
            GC.KeepAlive(output_stream_for_xliff);
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Extracts the translatable text and associated layout information in the given pdf document and stores it in the provided
        /// output_stream_for_xliff. The generated XLIFF can be used after translation by PDFTron automation solutions
        /// to recreate the document in the specified target language.
        /// <para>
        /// In addition to a standard XLIFF format tag, each "machine object" in the XLIFF document is associated with a 
        /// custom PridatiaDocumentPackageId tag. The PridatiaDocumentPackageId is an opaque string that is used by PDFTron tools to
        /// identify important document properties, as well as recreate the document after translation. 
        /// </para>
        /// <para>
        /// Note that user interface elements such as push-buttons and menu items are not handled by this algorithm.
        /// </para>
        /// </summary>
        /// <param name="input_output_pdf">input PDF which will be modified in place to add structure tags
        /// for each machine object that is encountered.</param>
        /// <param name="output_stream_for_xliff">stream for writing the corresponding xliff representation of the input_pdf.</param>
        public static void ExtractXLIFFWithFilter(PDFDoc input_output_pdf, Filters.Filter output_stream_for_xliff)
        {
            // Passing null sends IntPtr.Zero as the options handle.
            ExtractXLIFFWithFilter(input_output_pdf, output_stream_for_xliff, null);
        }

        /// <summary>
        /// Applies the translated text in the filter version of the xliff to the original PDF.
        /// </summary>
        /// <param name="input">the original untranslated PDF document</param>
        /// <param name="incoming_xliff">translated xliff file.</param>
        /// <param name="options">options to control Translation operation</param>
        public static void ApplyXLIFFWithFilter(PDFDoc input, Filters.Filter incoming_xliff, TransPDFOptions options)
        {
            // A null options object is sent as IntPtr.Zero, as in the extract methods.
            IntPtr i_options = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
            // The document is changed in place through its handle. No new document is returned.
            PDFNetException.REX(PDFNetPINVOKE.TRN_TransPDFApplyXLIFFWithFilterWithOptsObj((input).mp_doc, incoming_xliff.mp_imp, i_options));
            // Keeps the wrappers reachable until the native call has finished with their handles.
            GC.KeepAlive(input);
            GC.KeepAlive(incoming_xliff);
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Applies the translated text in the filter version of the xliff to the original PDF.
        /// </summary>
        /// <param name="input">the original untranslated PDF document</param>
        /// <param name="incoming_xliff">translated xliff file.</param>
        public static void ApplyXLIFFWithFilter(PDFDoc input, Filters.Filter incoming_xliff)
        {
            // Passing null sends IntPtr.Zero as the options handle.
            ApplyXLIFFWithFilter(input, incoming_xliff, null);
        }

        /// <summary>
        /// Extracts the translatable text and associated layout information in the given pdf document and stores it in the provided
        /// xliff file. The generated XLIFF can be used after translation by PDFTron automation solutions
        /// to recreate the document in the specified target language.
        /// <para>
        /// In addition to a standard XLIFF format tag, each "machine object" in the XLIFF document is associated with a 
        /// custom PridatiaDocumentPackageId tag. The PridatiaDocumentPackageId is an opaque string that is used by PDFTron tools to
        /// identify important document properties, as well as recreate the document after translation. 
        /// </para>
        /// <para>
        /// Note that user interface elements such as push-buttons and menu items are not handled by this algorithm.
        /// </para>
        /// </summary>
        /// <param name="input_output_pdf">input PDF which will be modified in place to add structure tags
        /// for each machine object that is encountered.</param>
        /// <param name="output_xliff">the path to a file where the corresponding xliff representation of the input_pdf
        /// will be written.</param>
        /// <param name="options">options to control Translation operation</param>
        public static void ExtractXLIFF(PDFDoc input_output_pdf, string output_xliff, TransPDFOptions options)
        {
            IntPtr i_options = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
            // The path becomes a native string whose handle is passed below. It is kept alive
            // after the call, like the other arguments.
            pdftronprivate.trn.UString out_output_xliff = pdftronprivate.trn.UString.ConvertToUString(output_xliff);
            PDFNetException.REX(PDFNetPINVOKE.TRN_TransPDFExtractXLIFFWithOptsObj((input_output_pdf).mp_doc, out_output_xliff.mp_impl, i_options));
            GC.KeepAlive(input_output_pdf);
            // The converted path must stay reachable too, since only its handle went to the native
            // side.
            GC.KeepAlive(out_output_xliff);
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Extracts the translatable text and associated layout information in the given pdf document and stores it in the provided
        /// xliff file. The generated XLIFF can be used after translation by PDFTron automation solutions
        /// to recreate the document in the specified target language.
        /// <para>
        /// In addition to a standard XLIFF format tag, each "machine object" in the XLIFF document is associated with a 
        /// custom PridatiaDocumentPackageId tag. The PridatiaDocumentPackageId is an opaque string that is used by PDFTron tools to
        /// identify important document properties, as well as recreate the document after translation. 
        /// </para>
        /// <para>
        /// Note that user interface elements such as push-buttons and menu items are not handled by this algorithm.
        /// </para>
        /// </summary>
        /// <param name="input_output_pdf">input PDF which will be modified in place to add structure tags
        /// for each machine object that is encountered.</param>
        /// <param name="output_xliff">the path to a file where the corresponding xliff representation of the input_pdf
        /// will be written.</param>
        public static void ExtractXLIFF(PDFDoc input_output_pdf, string output_xliff)
        {
            // Passing null sends IntPtr.Zero as the options handle.
            ExtractXLIFF(input_output_pdf, output_xliff, null);
        }

        /// <summary>
        /// Applies the translated text in the file version xliff to the original PDF.
        /// </summary>
        /// <param name="input">the original untranslated PDF document</param>
        /// <param name="incoming_xliff">translated xliff file.</param>
        /// <param name="options">options to control Translation operation</param>
        public static void ApplyXLIFF(PDFDoc input, string incoming_xliff, TransPDFOptions options)
        {
            IntPtr i_options = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
            // The path is converted to a native string and kept alive until the call returns.
            pdftronprivate.trn.UString in_incoming_xliff = pdftronprivate.trn.UString.ConvertToUString(incoming_xliff);
            PDFNetException.REX(PDFNetPINVOKE.TRN_TransPDFApplyXLIFFWithOptsObj((input).mp_doc, in_incoming_xliff.mp_impl, i_options));
            GC.KeepAlive(input);
            GC.KeepAlive(in_incoming_xliff);
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Applies the translated text in the file version xliff to the original PDF.
        /// </summary>
        /// <param name="input">the original untranslated PDF document</param>
        /// <param name="incoming_xliff">translated xliff file.</param>
        public static void ApplyXLIFF(PDFDoc input, string incoming_xliff)
        {
            // Passing null sends IntPtr.Zero as the options handle.
            ApplyXLIFF(input, incoming_xliff, null);
        }
    }
}
