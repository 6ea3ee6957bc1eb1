namespace pdftron.PDF {
using pdftron;
using pdftronprivate.trn;
using System;

/// <summary>
/// PrintToPdfModule provides methods to print a variety of document-like files to PDF.
/// PrintToPdf requires that the PDF.NET is activated with valid permission key.
/// 
/// Attachment documents will be placed in PDFDoc after it is converted to PDF.
/// all the contents from source file will be kept and their data can be found as a NamedFile.
/// 
/// The NamedFile's id will look like <file_id>/<path_id = ''>/PrintToPdfModule
/// 
/// If a file is a multisheet document (such as XLSX) then all data sheets
/// will be preprocessed and added as separated attachments.
/// 
/// The NamedFile's id will look like <file_id>/<path_id = 'sheetName'>/PrintToPdfModule
/// 
/// </summary>

public static class PrintToPdfModule {

	/// <summary>
	/// Check on a module is available
	/// </summary>
	/// <returns>
	///  true if the file is available
	/// </returns>
	public static bool IsModuleAvailable()
	{
		bool ret = false;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_PrintToPdfModuleIsModuleAvailable(ref ret));
		return ret;
	}

	/// <summary>
	/// Print a file to PDF file and attach into the given PDFDoc.
	/// </summary>
	/// <param name="pdf_doc">
	/// PDFDoc
	/// </param>
	/// <param name="file_to_print">
	/// file path to print
	/// </param>
	/// <param name="options">
	/// Print file option
	/// </param>
	public static void PrintToPdf(PDFDoc pdf_doc, String file_to_print, PrintToPdfOptions options)
	{
		// A null options object is passed as a zero handle rather than rejected.
		IntPtr optionsPtr = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
		UString file_to_printUS = UString.ConvertToUString(file_to_print);
		// A null pdf_doc throws NullReferenceException here, before anything is printed.
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_PrintToPdfModulePrintToPdf(pdf_doc.mp_doc, file_to_printUS.mp_impl, optionsPtr));
		GC.KeepAlive(pdf_doc);
		GC.KeepAlive(options);
		GC.KeepAlive(file_to_printUS);
	}

	/// <summary>
	/// Print list of files to PDF file and attach into the given PDFDoc.
	/// </summary>
	/// <param name="pdf_doc">
	/// PDFDoc
	/// </param>
	/// <param name="files_to_print">
	/// file path to print
	/// </param>
	/// <param name="options">
	/// Print file options
	/// </param>
	public static void PrintToPdf(PDFDoc pdf_doc, String[] files_to_print, PrintToPdfOptions options)
	{
		IntPtr optionsPtr = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero;
		// The two arrays are parallel. intPtrArray holds the raw handles, and UsArr holds the
		// wrappers that own them.
		IntPtr[] intPtrArray = new IntPtr[files_to_print.Length];
		UString[] UsArr = new UString[files_to_print.Length];
		for(int i = 0; i < files_to_print.Length; i++)
		{
			UsArr[i] = UString.ConvertToUString(files_to_print[i]);
			intPtrArray[i] = UsArr[i].mp_impl;
		}
		// The count is passed separately as a pointer-sized value. An empty array passes zero and
		// no handles.
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_PrintToPdfModulePrintToPdfWithArray(pdf_doc.mp_doc, intPtrArray, new IntPtr(intPtrArray.Length), optionsPtr));
		GC.KeepAlive(pdf_doc);
		GC.KeepAlive(options);
		// Keeping UsArr alive keeps every UString alive, so no native string is freed while the
		// native call reads intPtrArray.
		GC.KeepAlive(UsArr);
		GC.KeepAlive(intPtrArray);
	}

};

}
