using System;

using pdftron.SDF;
using pdftron.Filters;
using pdftron.Common;
using pdftronprivate.nortezo;
using pdftronprivate.trn;

namespace pdftron.Office
{
	/// <summary>
	/// Compare two versions of a Microsoft Word DOCX file.
	/// </summary>
	public static class DOCXCompare
	{
		/// <summary>
		/// Compare two versions of a Microsoft Word DOCX file.
		/// This method detects differing changes including added, moved, and deleted areas of the document.
		/// Resulting comparison document is saved at path specified.
		/// </summary>
		/// <param name="original_docx_path">The path to the original Microsoft Word file.</param>
		/// <param name="revised_docx_path">The path to the revised Microsoft Word file.</param>
		/// <param name="output_path">The path to save the resulting Microsoft Word document containing the comparison.</param>
		/// <param name="options">Options class for the DOCXCompare.  This value can be null.</param>
		/// <returns>The result of the DOCX comparison.  Contains info regarding the compare process.</returns>
		public static DOCXCompareResult Compare(System.String original_docx_path, System.String revised_docx_path, 
			System.String output_path, DOCXCompareOptions options)
		{
			IntPtr __ret = IntPtr.Zero;
			// A null options object reaches the engine as a zero pointer, which is how the
			// three-argument overload asks for default values. Otherwise only the raw mp_obj
			// pointer crosses over, not the managed object.
			NORTEZO_OptionBase opts = new NORTEZO_OptionBase((options != null) ? options.GetInternalObj().mp_obj : IntPtr.Zero);
			// If REX throws here, no DOCXCompareResult is created, so the caller has nothing to
			// dispose.
			PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DOCXCompareCompare(UString.ConvertToUString(original_docx_path).mp_impl, UString.ConvertToUString(revised_docx_path).mp_impl, 
				UString.ConvertToUString(output_path).mp_impl, opts, ref __ret));
			// opts carries only a raw pointer into options, so options must stay reachable until
			// the native comparison has returned; otherwise the GC could collect it mid-call.
			GC.KeepAlive(options);

			// The result takes ownership of the native handle. The caller should Dispose or
			// Destroy it; otherwise the native object is released only when the finalizer runs.
			return new DOCXCompareResult(__ret);
		}

		/// <summary>
		/// Compare two versions of a Microsoft Word DOCX file.
		/// This method detects differing changes including added, moved, and deleted areas of the document.
		/// Resulting comparison document is saved at path specified.
		/// Default options values are used.
		/// </summary>
		/// <param name="original_docx_path">The path to the original Microsoft Word file.</param>
		/// <param name="revised_docx_path">The path to the revised Microsoft Word file.</param>
		/// <param name="output_path">The path to save the resulting Microsoft Word document containing the comparison.</param>
		/// <returns>The result of the DOCX comparison.  Contains info regarding the compare process.</returns>
		public static DOCXCompareResult Compare(System.String original_docx_path, System.String revised_docx_path, System.String output_path)
		{
			return Compare(original_docx_path, revised_docx_path, output_path, null);
		}

		/// <summary>
		/// Compare two versions of a Microsoft Word DOCX file.
		/// This method detects differing changes including added, moved, and deleted areas of the document.
		/// Resulting comparison document is saved at path specified.
		/// </summary>
		/// <param name="original_docx_stream">Filter object representing the original Microsoft Word file.</param>
		/// <param name="revised_docx_stream">Filter object representing the revised Microsoft Word file.</param>
		/// <param name="output_stream">Filter object to save the resulting Microsoft Word document containing the comparison.</param>
		/// <param name="options">Options class for the DOCXCompare.  This value can be null.</param>
		/// <returns>The result of the DOCX comparison.  Contains info regarding the compare process.</returns>
		public static DOCXCompareResult CompareWithFilter(Filter original_docx_stream, Filter revised_docx_stream,
			Filter output_stream, DOCXCompareOptions options)
		{
			IntPtr __ret = IntPtr.Zero;
			NORTEZO_OptionBase opts = new NORTEZO_OptionBase((options != null) ? options.GetInternalObj().mp_obj : IntPtr.Zero);
			PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DOCXCompareCompareWithFilter(original_docx_stream.mp_imp, revised_docx_stream.mp_imp,
				output_stream.mp_imp, opts, ref __ret));
			// Each Filter is passed only as its raw mp_imp pointer, so all three filters and the
			// options are kept reachable until the native comparison has finished with them.
			GC.KeepAlive(original_docx_stream);
			GC.KeepAlive(revised_docx_stream);
			GC.KeepAlive(output_stream);
			GC.KeepAlive(options);

			return new DOCXCompareResult(__ret);
		}

		/// <summary>
		/// Compare two versions of a Microsoft Word DOCX file.
		/// This method detects differing changes including added, moved, and deleted areas of the document.
		/// Resulting comparison document is saved at path specified.
		/// Default values for options are used.
		/// </summary>
		/// <param name="original_docx_stream">Filter object representing the original Microsoft Word file.</param>
		/// <param name="revised_docx_stream">Filter object representing the revised Microsoft Word file.</param>
		/// <param name="output_stream">Filter object to save the resulting Microsoft Word document containing the comparison.</param>
		/// <returns>The result of the DOCX comparison.  Contains info regarding the compare process.</returns>
		public static DOCXCompareResult CompareWithFilter(Filter original_docx_stream, Filter revised_docx_stream, Filter output_stream)
		{
			return CompareWithFilter(original_docx_stream, revised_docx_stream,
			output_stream, null);
		}
	}

	/// <summary>
	/// Options class for the DOCXCompare
	/// </summary>
	public class DOCXCompareOptions : pdftron.PDF.OptionsBase
	{
#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

		/// <summary>
		/// Values are implicit: e_revised_save_date is 0, e_current_date 1 and e_empty_date 2. They
		/// are stored in the options dictionary as these numbers, so reordering the members changes
		/// what stored options mean.
		/// </summary>
		public enum DateMode
		{
			e_revised_save_date,	/// > option to set the modified date of elements to value stored in revised DOCX doc (default)
			e_current_date,			/// > option to set the modified date of elements to the current date
			e_empty_date			/// > option to set the modified date attribute of elements to ""
		};
#pragma warning restore 1591

		/// <summary>
		/// The default constructor for the DOCXCompareOptions object.
		/// </summary>
		public DOCXCompareOptions()
		{

		}

		/// <summary>
		/// Get the DateMode option for the DOCXCompareOptions
		/// </summary>
		/// <returns>An DOCXCompareOptions.DateMode value specifying the mode for determining the date 
		/// of elements in the resulting comparison document</returns>
		public DOCXCompareOptions.DateMode GetDateMode()
		{
			// An absent or null entry falls back to e_revised_save_date. The stored number is
			// truncated to int and cast without a range check, so an out-of-range number comes
			// back as a value that names no member.
			var date_mode = mDict.FindObj("DateMode");
			if (date_mode != null && !date_mode.IsNull())
			{
				return (DOCXCompareOptions.DateMode)(int)date_mode.GetNumber();
			}
			return DOCXCompareOptions.DateMode.e_revised_save_date;
		}

		/// <summary>
		/// Set the DateMode option for the DOCXCompareOptions
		/// </summary>
		/// <param name="value">An DOCXCompareOptions.DateMode value specifying the mode for determining the date 
		/// of elements in the resulting comparison document</param>
		public DOCXCompareOptions SetDateMode(DOCXCompareOptions.DateMode value)
		{
			// Stored as a plain number: e_current_date is written as 1 and GetDateMode reads it
			// back as 1. The key must match the one GetDateMode looks up.
			PutNumber("DateMode", (int) value);
			return this;
		}

		/// <summary>
		/// Get the RevisedAuthor option for the DOCXCompareOptions
		/// </summary>
		/// <returns>The author specified or an empty string.</returns>
		public string GetRevisedAuthor()
		{
			var author = mDict.FindObj("RevisedAuthor");
			if (author != null && !author.IsNull())
			{
				return author.GetAsPDFText();
			}
			// An unset author and one set to the empty string both read back as empty, so callers
			// cannot tell them apart.
			return "";
		}

		/// <summary>
		/// Set the RevisedAuthor option for the DOCXCompareOptions
		/// </summary>
		/// <param name="revised_author">A unicode string specifying author name of all revisions in the generated revised document.</param>
		/// <returns>The DOCXCompareOptions object.</returns>
		public DOCXCompareOptions SetRevisedAuthor(System.String revised_author)
		{
			PutText("RevisedAuthor", revised_author);
			return this;
		}

		/// <summary>
		/// Get the RevisedDate option for the DOCXCompareOptions
		/// </summary>
		/// <returns>The date specified or an empty string.</returns>
		public string GetRevisedDate()
		{
			var date = mDict.FindObj("RevisedDate");
			if (date != null && !date.IsNull())
			{
				return date.GetAsPDFText();
			}
			return "";
		}

		/// <summary>
		/// Set the RevisedDate option for the DOCXCompareOptions
		/// </summary>
		/// <param name="revised_date">A unicode string encoding a date. The date should be UTC and use this format: YYYY-MM-DDThh:mm:ssZ (eg, 2012-08-03T15:57:00Z or 2012-08-03T19:57:00+04:00)</param>
		/// <returns>The DOCXCompareOptions object.</returns>
		public DOCXCompareOptions SetRevisedDate(System.String revised_date)
		{
			// The text is stored as given; this method does not check it against the format
			// described above.
			PutText("RevisedDate", revised_date);
			return this;
		}

		/// <summary>
		/// Get the TreatStruckoutTextAsDeleted option for the DOCXCompareOptions
		/// </summary>
		/// <returns>A bool value specifying whether struck-out text will be treated as deleted (true) or not (false).</returns>
		public bool GetTreatStruckoutTextAsDeleted()
		{
			var v = mDict.FindObj("TreatStruckoutTextAsDeleted");
			// && binds tighter than ?:, so GetBool is reached only when the entry exists and is
			// not null; otherwise the result is false.
			return v != null && !v.IsNull() ? v.GetBool() : false;
		}

		/// <summary>
		/// Set the TreatStruckoutTextAsDeleted option for the DOCXCompareOptions
		/// </summary>
		/// <param name="value">Set to true to ask the DOCXComparer to explicitely treat struck-out (for either manual structing or text-strikethrough style) text as deleted text. The DOCXComparer will then generate a deleted tracked-change annotation for it as part of the difference analysis, regardless of differences with the revised document. Set to false to allow struck-out text to be treated as any regular text.</param>
		/// <returns>The DOCXCompareOptions object.</returns>
		public DOCXCompareOptions SetTreatStruckoutTextAsDeleted(bool value)
		{
			PutBool("TreatStruckoutTextAsDeleted", value);
			return this;
		}
	}

	/// <summary>
	/// Result of the DOCX comparison.  Contains info regarding the compare process.
	/// WARNING: Calling APIs in this class after calling Destroy() being undefined behavior.
	/// </summary>
	public class DOCXCompareResult : IDisposable
	{
		/// <summary>
		/// IntPtr.Zero means there is no native object, either because Destroy already ran or
		/// because zero was passed in. Every query passes m_impl to the engine unchanged.
		/// </summary>
		internal IntPtr m_impl = IntPtr.Zero; // holds pointer to native DOCXCompareResult object.

		/// <summary>
		/// DOCXCompareResult object.
		/// </summary>
		/// <param name="impl_ptr">Pointer to native DOCXCompareResult.</param>
		public DOCXCompareResult(IntPtr impl_ptr)
		{
			// The instance takes ownership of impl_ptr and releases it in Destroy, so the same
			// pointer must not be wrapped by two instances.
			m_impl = impl_ptr;
		}

		/// <summary>
		/// Covers results that are never disposed; it ends in the same Destroy call as Dispose.
		/// </summary>
		~DOCXCompareResult()
		{
			Dispose(false);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// Same as calling Destroy.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// Helper method to release native resources.
		/// </summary>
		/// <param name="disposing">Indicates whether Dispose has been called (rather than GC).</param>
		protected virtual void Dispose(bool disposing)
		{
			// disposing is not consulted: the explicit and the finalizer paths release the native
			// object the same way.
			Destroy();
		}

		/// <summary>
		/// Destroy native resources relating to this object.  Use to limit object's lifetime.
		/// Calling APIs after Destroy being undefined behavior.
		/// </summary>
		public void Destroy()
		{
			if (m_impl != IntPtr.Zero)
			{
				// The field is cleared before the native destroy, so a second call, such as
				// Dispose followed by the finalizer, sees zero and does nothing, even if the
				// native call throws.
				IntPtr impl_copy = m_impl;
				m_impl = IntPtr.Zero;
				PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DOCXCompareResultDestroy(impl_copy));
			}
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Check whether differences have been detected when comparing the two specified DOCX files.
		/// </summary>
		/// <returns>True if differences have been detected; false otherwise</returns>
		public bool DifferencesDetected()
		{
			bool __ret = false;
			PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DOCXCompareResultDifferencesDetected(m_impl, ref __ret));
			// Without this, the object could become unreachable once m_impl has been read, and the
			// finalizer could destroy the native result while the engine is still using it. The
			// other two queries follow the same pattern.
			GC.KeepAlive(this);
			return __ret;
		}

		/// <summary>
		/// Check whether the original file being compared already contains tracked changes.
		/// </summary>
		/// <returns>True if original file contains tracked changes; false otherwise</returns>
		public bool OriginalContainsTrackedChanges()
		{
			bool __ret = false;
			PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DOCXCompareResultOriginalContainsTrackedChanges(m_impl, ref __ret));
			GC.KeepAlive(this);
			return __ret;
		}

		/// <summary>
		/// Check whether the revised file being compared already contains tracked changes.
		/// </summary>
		/// <returns>True if revised file contains tracked changes; false otherwise</returns>
		public bool RevisedContainsTrackedChanges()
		{
			bool __ret = false;
			PDFNetException.REX(PDFNetPINVOKE.NORTEZO_DOCXCompareResultRevisedContainsTrackedChanges(m_impl, ref __ret));
			GC.KeepAlive(this);
			return __ret;
		}
	}

}
