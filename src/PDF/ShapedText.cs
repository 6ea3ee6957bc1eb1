using System;

namespace pdftron.PDF {
/** @ingroup (PTText)
ShapedText is a structure that represents a drawable unit of text. Every glyph
in a shaped text instance may be rendered in order from first to last to display
 text in a PDF page using + operator.

ShapedText reports its glyphs in visual order, which means that glyphs are ordered
from left to right in a line of text. To preserve this ordering, a 'glyph' represents
one or more Unicode code points if they do not combine in any way. Otherwise, if a
Unicode code point combines with another Unicode code point, the 'glyph' will represent
more than one code point. This is true for ligatures where individual Unicode code
points combine to form a new grapheme that should be displayed as a unit.

ShapedText instances may be created via the constructors listed below or created blindly
by ElementBuilder when it generates a sequence of elements with unknown text.
**/
public class ShapedText : IDisposable
{
	/// <summary>
	/// Pointer to the Unmanaged/Implementation class
	/// </summary>
	internal IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// A Public constructor to fill in the internal variables
	/// </summary>
	public ShapedText(IntPtr impl_ptr)
	{
		// The instance owns impl_ptr from here on, and Destroy or the finalizer releases it.
		// Wrapping the same pointer twice, or freeing it elsewhere, would release it more than
		// once.
		m_impl = impl_ptr;
	}

	/// <summary>
	/// Finalizer.
	/// </summary>
	~ShapedText()
	{
		// The finalizer releases the native object exactly as Dispose does, because Dispose(bool)
		// ignores its argument.
		Dispose(false);
	}

	public void Dispose()
	{
		// GC.SuppressFinalize is not called, so the finalizer still runs later. It finds m_impl
		// already zero and does nothing.
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing)
	{
		// The only resource held is native, so the disposing and finalizing paths are identical.
		Destroy();
	}

	public void Destroy()
	{
		if (m_impl != IntPtr.Zero)
		{
			// m_impl is cleared before the native destroy call. A repeated Destroy, Dispose or
			// finalizer run then sees zero and skips the release.
			IntPtr tmp = m_impl;
			m_impl = IntPtr.Zero;
			pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextDestroy(tmp));
		}
		// Keeps this reachable until m_impl has been read and released, so the finalizer cannot
		// run during an explicit Destroy.
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Gets the font scale for which the text has been shaped.
	/// </summary>
	/// <returns>
	/// The scale the text has been shaped at.
	/// </returns>
	public double GetScale()
	{
		double ret = 0;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetScale(m_impl, ref ret));
		// Only m_impl is passed to native code. KeepAlive stops the finalizer from destroying it
		// while the call is using it, and every getter here ends the same way.
		GC.KeepAlive(this);
		return ret;
	}

	/// <summary>
	/// Indicates completeness of shaping. Failed shaping means that ShapedText is
	/// in an invalid shaping state. Invalid ShapedText instances cannot be drawn in a PDF page
	/// using + operator.
	/// </summary>
	public enum ShapingStatus {
		/// <summary>
		/// All of the text is shaped using the font-specific rules.
		/// </summary>
		e_full_shaping,
		/// <summary>
		/// A partial shaping has occurred. The font-specific shaping system failed to shape some glyphs and fell back to unshaped representation for the affected portion of the text.
		/// </summary>
		e_partial_shaping,
		/// <summary>
		/// No shaping has occurred and the text is represented as simple character codes.
		/// </summary>
		e_no_shaping
	};

	/// <summary>
	/// Gets the shaping status. If the status is e_partial_shaping or e_no_shaping,
	/// the reason may be obtained by calling GetFailureReason().
	/// </summary>
	/// <returns>
	/// The shaping status.
	/// </returns>
	public ShapingStatus GetShapingStatus()
	{
		// The initial value only gives the ref argument a slot, and the native call sets the
		// actual status.
		ShapingStatus ret = ShapingStatus.e_full_shaping;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetShapingStatus(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	/// <summary>
	/// Indicates the cause of failed shaping.
	/// </summary>
	public enum FailureReason {
		/// <summary>
		/// No shaping error occurred.
		/// </summary>
		e_no_failure,
		/// <summary>
		/// The used font type is not supported for shaping.
		/// </summary>
		e_unsupported_font_type,
		/// <summary>
		/// Shaping failed because the text is not index encoded.
		/// </summary>
		e_not_index_encoded,
		/// <summary>
		/// Shaping failed because no appropriate font data was found, e.g. the font program is not embedded.
		/// </summary>
		e_font_data_not_found
	}

	/// <returns>
	/// The specific status that led to shaping being in the e_partial_shaping or e_no_shaping state.
	/// </returns>
	public FailureReason GetFailureReason()
	{
		FailureReason ret = FailureReason.e_no_failure;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetFailureReason(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	/// <summary>
	/// Gets the text from which the shaped text is created.
	/// </summary>
	/// <returns>
	/// The text from which the shaped text is created.
	/// </returns>
	public string GetText()
	{
		pdftronprivate.trn.UString text = new pdftronprivate.trn.UString();
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetText(m_impl, ref text.mp_impl));
		string ret = text.ConvToManagedStrAndDestroy();
		GC.KeepAlive(this);
		return ret;
	}

	/// <returns>
	/// The number of glyphs in ShapedText.
	/// </returns>
	public int GetNumGlyphs()
	{
		int ret = 0;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetNumGlyphs(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	/// <param name="index">The index of the glyph to retrieve. The index must be in range from 0 through (GetNumGlyphs()-1) inclusive.</param>
	/// <returns>
	/// The glyph code. If the return value is not a valid glyph code, the using font code shall be retrieved with
	/// GetFontCode and the Unicode encoding shall be retrieved with GetUnicode.
	/// </returns>
	public uint GetGlyph(uint index)
	{
		// The index is forwarded as given. Keep it in 0 through GetNumGlyphs()-1, for example 0 to
		// 4 for five glyphs. A negative int cast to uint becomes a very large index.
		uint ret = 0;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetGlyph(m_impl, index, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	/// <param name="index">The glyph index. Matches the index used with GetGlyph.</param>
	/// <returns>
	/// The X position of a glyph in a logical text coordinate space.
	/// </returns>
	public double GetGlyphXPos(uint index)
	{
		// The index means the same glyph as in GetGlyph, and glyphs are numbered in visual (left
		// to right) order.
		double ret = 0;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetGlyphXPos(m_impl, index, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	/// <param name="index">The glyph index. Matches the index used with GetGlyph.</param>
	/// <returns>
	/// The Y position of a glyph in a logical text coordinate space.
	/// </returns>
	public double GetGlyphYPos(uint index)
	{
		double ret = 0;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_ShapedTextGetGlyphYPos(m_impl, index, ref ret));
		GC.KeepAlive(this);
		return ret;
	}
}

} // end namespace pdftron.PDF
