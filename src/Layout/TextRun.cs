using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A text element represents an element of text with a specific style.
/// All spaces must be encoded using the ASCII space character, tabs are not permitted
/// and cannot be encoded using other whitespace characters.
/// The style can affect the text's appearance—such as the font, the size, the background color, 
/// and the text color—and any associated actions. 
/// </summary>
public class TextRun : ContentElement {
	/// <summary>
	/// Text runs have no separate native handle, so the element handle u is used for every text
	/// call.
	/// </summary>
	public TextRun(IntPtr impl, Object reference) : base(impl, reference) {}

	/// <summary>
	/// Sets the text
	/// </summary>
	/// <param name="text">The text to set</param>
	public void SetText(String text) {
		// Per the class notes, text should use plain ASCII spaces and contain no tabs; this
		// wrapper does not check that.
		pdftronprivate.trn.UString text_upriv = pdftronprivate.trn.UString.ConvertToUString(text);
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextRunSetText(this.u, text_upriv.mp_impl));
		GC.KeepAlive(text_upriv);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the text
	/// </summary>
	/// <returns> The text element</returns>
	public String GetText() {
		// The native call fills this string through its ref handle, and it is converted and
		// destroyed on return.
		pdftronprivate.trn.UString text_upriv = new pdftronprivate.trn.UString();
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextRunGetText(this.u, ref text_upriv.mp_impl));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return text_upriv.ConvToManagedStrAndDestroy();
	}

}

}
