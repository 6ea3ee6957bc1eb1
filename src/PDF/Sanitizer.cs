using System;

namespace pdftron.PDF
{
/// <summary>
/// A collection of options that control the types of prohibited content that may be removed.
/// </summary>
public class SanitizeOptions : OptionsBase
{
	/// <summary>
	/// Creates a new SanitizeOptions instance with default settings.
	/// </summary>
	public SanitizeOptions()
		: base()
	{
	}

	/// <summary>
	/// Creates a new SanitizeOptions instance from a JSON string.
	/// </summary>
	public SanitizeOptions(string json)
		: base(json)
	{
	}

	/// <summary>
	/// Indicates whether automatically executed custom JavaScript, launch actions and other actions
	/// associated with the Catalog should be removed.
	/// </summary>
	public bool GetActions()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("Actions");
		// A key that is missing or holds a null object reads as false instead of failing. Every
		// getter in this class follows the same rule, so an absent option means "do not remove".
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	/// <summary>
	/// Each setter returns this so calls can be chained, as in new
	/// SanitizeOptions().SetActions(true).SetMetadata(true).
	/// </summary>
	public SanitizeOptions SetActions(bool value)
	{
		PutBool("Actions", value);
		return this;
	}

	/// <summary>
	/// Indicates whether bookmarks should be removed.
	/// </summary>
	public bool GetBookmarks()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("Bookmarks");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetBookmarks(bool value)
	{
		PutBool("Bookmarks", value);
		return this;
	}

	/// <summary>
	/// Indicates whether to flatten optional content and then delete optional content configurations.
	/// </summary>
	public bool GetHiddenLayers()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("HiddenLayers");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetHiddenLayers(bool value)
	{
		PutBool("HiddenLayers", value);
		return this;
	}

	/// <summary>
	/// Indicates whether text rendered using a text rendering mode of 'invisible' (<see cref="TrnTextRenderingMode.e_invisible_text"/>) should be removed.
	/// </summary>
	public bool GetHiddenText()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("HiddenText");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetHiddenText(bool value)
	{
		PutBool("HiddenText", value);
		return this;
	}

	/// <summary>
	/// Indicates whether annotations that have zero bounding boxes should be removed.
	/// </summary>
	public bool GetMarkups()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("Markups");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetMarkups(bool value)
	{
		PutBool("Markups", value);
		return this;
	}

	/// <summary>
	/// Indicates whether the /Metadata dictionary should be removed from the Catalog and each page.
	/// </summary>
	public bool GetMetadata()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("Metadata");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetMetadata(bool value)
	{
		PutBool("Metadata", value);
		return this;
	}

	/// <summary>
	/// Indicates whether text that is completely occluded should be removed.
	/// </summary>
	public bool GetOccludedText()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("OccludedText");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetOccludedText(bool value)
	{
		PutBool("OccludedText", value);
		return this;
	}

	/// <summary>
	/// Indicates whether embedded files should be removed.
	/// </summary>
	public bool GetEmbeddedContent()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("EmbeddedContent");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetEmbeddedContent(bool value)
	{
		PutBool("EmbeddedContent", value);
		return this;
	}

	/// <summary>
	/// Indicates whether /SearchIndexis should be removed.
	/// </summary>
	public bool GetSearchIndices()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("SearchIndices");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetSearchIndices(bool value)
	{
		PutBool("SearchIndices", value);
		return this;
	}

	/// <summary>
	/// Indicates whether AcroForm field values should be removed.
	/// </summary>
	public bool GetFormData()
	{
		pdftron.SDF.Obj obj = mDict.FindObj("FormData");
		return (obj != null && !obj.IsNull()) ? obj.GetBool() : false;
	}

	public SanitizeOptions SetFormData(bool value)
	{
		PutBool("FormData", value);
		return this;
	}
}

/// <summary>
/// Used to remove content that a user may not want to share.
/// </summary>
public static class Sanitizer
{
	/// <summary>
	/// Returns the sanitizable content for the given document.
	/// </summary>
	public static SanitizeOptions GetSanitizableContent(PDFDoc doc)
	{
		// The native call writes its result into json.mp_impl through the ref. The next statements
		// convert and destroy it in one step, so json is not used again.
		pdftronprivate.trn.UString json = new pdftronprivate.trn.UString();
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_SanitizerGetSanitizableContent(doc.mp_doc, ref json.mp_impl));
		// The native result goes through the JSON constructor. The returned options therefore
		// describe the content found in this document rather than defaults.
		SanitizeOptions ret = new SanitizeOptions(json.ConvToManagedStrAndDestroy());
		// Only doc.mp_doc reaches native code. KeepAlive holds doc reachable until that call has
		// returned, so the collector cannot reclaim it mid-call.
		System.GC.KeepAlive(doc);
		return ret;
	}

	/// <summary>
	/// Remove the prohibited content using the provided sanitization options.
	/// </summary>
	public static void SanitizeDocument(PDFDoc doc, SanitizeOptions options)
	{
		// A null options is sent as IntPtr.Zero rather than dereferenced, and the one-argument
		// overload depends on this.
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_SanitizerSanitizeDocumentWithOptsObj(
			doc.mp_doc,
			options != null ? options.GetInternalObj().mp_obj : System.IntPtr.Zero));
		System.GC.KeepAlive(doc);
		// Only the inner pointer of options was passed, so the wrapper must also stay reachable
		// until the call returns.
		System.GC.KeepAlive(options);
	}

	/// <summary>
	/// Remove the prohibited content without explicit sanitization options.
	/// </summary>
	public static void SanitizeDocument(PDFDoc doc)
	{
		// This relies on null options being mapped to IntPtr.Zero in the two-argument overload.
		SanitizeDocument(doc, null);
	}
}

} // namespace pdftron.PDF
