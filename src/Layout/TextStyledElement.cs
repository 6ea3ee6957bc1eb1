using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A simple container that stores information about how the element appears on the page.
/// It can change the font, the font color, the background color, etc.
/// </summary>
public class TextStyledElement {
	internal object m_ref;
	private IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// The handle is not owned or freed here; the reference is kept only so the object that owns
	/// the handle stays alive while this wrapper is in use.
	/// </summary>
	public TextStyledElement(IntPtr impl, object reference) {
		m_impl = impl;
		m_ref = reference;
	}

	/// <summary>
	/// Sets the font name that will appear on the page
	/// </summary>
	/// <param name="font_name">A system installed font name, or the name of a font file. You can <br/> also use
	/// aliases: "Times New Roman", "FreeSans", "DejaVu Sans Mono", "Noto Serif", "Liberation Serif", "Courier",
	/// "Nimbus Mono PS", "Liberation Mono", "Arial", "Open Sans", "Verdana", "Symbol", "Zapf Dingbats"
	/// </param>
	public void SetFontFace(String font_name) {
		// The managed string is converted to a native string first, so its handle is still valid
		// when the native call reads it.
		pdftronprivate.trn.UString font_name_upriv = pdftronprivate.trn.UString.ConvertToUString(font_name);
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementSetFontFace(this.m_impl, font_name_upriv.mp_impl));
		// Keeps the native string alive until the call has returned; without this the collector
		// could reclaim it while native code is still reading it.
		GC.KeepAlive(font_name_upriv);
		GC.KeepAlive(this);
		// Keeps the owner alive, and with it the native element this handle points into, for the
		// whole call.
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the font name that will be used to display the text
	/// </summary>
	/// <returns> The font name</returns>
	public String GetFontFace() {
		// An empty native string is created for the native call to fill in through the ref handle.
		pdftronprivate.trn.UString font_name_upriv = new pdftronprivate.trn.UString();
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementGetFontFace(this.m_impl, ref font_name_upriv.mp_impl));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		// Converts the result and destroys the native string in one step, so the string must not
		// be used again after this line.
		return font_name_upriv.ConvToManagedStrAndDestroy();
	}

	/// <summary>
	/// Sets the size of the font in points
	/// </summary>
	/// <param name="font_size">The font size in points</param>
	public void SetFontSize(double font_size) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementSetFontSize(this.m_impl, font_size));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the size of the font in points
	/// </summary>
	/// <returns> The font size</returns>
	public double GetFontSize() {
		// Zero is returned unchanged if the native call writes nothing, although any error status
		// is raised first by REX.
		double size_ret = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementGetFontSize(this.m_impl, ref size_ret));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return size_ret;
	}

	/// <summary>
	/// Sets if the font will be italic
	/// </summary>
	/// <param name="val">True if italic, otherwise false</param>
	public void SetItalic(bool val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementSetItalic(this.m_impl, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Checks if the font is italic
	/// </summary>
	/// <returns> True if italic, otherwise false</returns>
	public bool IsItalic() {
		bool ret_val = false;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementIsItalic(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets if the font will be bold
	/// </summary>
	/// <param name="val">True if bold, otherwise false</param>
	public void SetBold(bool val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementSetBold(this.m_impl, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Checks if the font is bold
	/// </summary>
	/// <returns> True if bold, otherwise false</returns>
	public bool IsBold() {
		bool ret_val = false;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementIsBold(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the font color of the text
	/// </summary>
	/// <param name="red">The red color component, in the [0,255] range</param>
	/// <param name="green">The green color component, in the [0,255] range</param>
	/// <param name="blue">The blue color component, in the [0,255] range</param>
	public void SetTextColor(byte red, byte green, byte blue) {
		// Byte parameters keep each component within 0 to 255, so out-of-range values cannot get
		// here and need no check.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementSetTextColor(this.m_impl, red, green, blue));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Sets the background color of the text (i.e. the color of the text selection highlight)
	/// </summary>
	/// <param name="red">The red color component, in the [0,255] range</param>
	/// <param name="green">The green color component, in the [0,255] range</param>
	/// <param name="blue">The blue color component, in the [0,255] range</param>
	public void SetBackgroundColor(byte red, byte green, byte blue) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TextStyledElementSetBackgroundColor(this.m_impl, red, green, blue));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

}

}
