using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A paragraph is a collection of text elements which can hold multiple text runs.
/// There is at most one newline between the text run elements and all text elements must be on a single line.
/// A space is automatically added between the text run elements of the paragraph when laying it out on the page.
/// The paragraph styling can affect parts of each text run such as the font, the size, the background color,
/// and the text color. Other parts of the layout style, such as the line height, can only be applied per-paragraph.
/// </summary>
public class Paragraph : ContentNode {
	/// <summary>
	/// Specifies how the paragraph text is positioned horizontally between its margins.
	/// </summary>
	public enum TextJustification {
		/// <summary>Invalid mode, reading it represents an error</summary>
		e_invalid = 0,
		/// <summary>All the lines of text will be left aligned</summary>
		e_left,
		/// <summary>All the lines of text will be right aligned</summary>
		e_right,
		/// <summary>All the lines of text will be center aligned</summary>
		e_center
	}

	/// <summary>
	/// The paragraph uses the element handle u for every call; it holds no second handle of its
	/// own.
	/// </summary>
	public Paragraph(IntPtr impl, Object reference) : base(impl, reference) {}

	/// <summary>
	/// Adds a text element to the end of the paragraph
	/// </summary>
	/// <param name="text">The text to append</param>
	/// <returns> The text element that was added</returns> 
	public TextRun AddText(String text) {
		IntPtr ret_ptr = IntPtr.Zero;
		pdftronprivate.trn.UString text_upriv = pdftronprivate.trn.UString.ConvertToUString(text);
		// The returned run is appended after any existing runs, and a space is placed between runs
		// at layout time.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphAddText(this.u, text_upriv.mp_impl, ref ret_ptr));
		GC.KeepAlive(text_upriv);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		// The new run holds this paragraph as its reference, keeping the paragraph and its owners
		// alive while the run is used.
		return new TextRun(ret_ptr, this);
	}

	/// <summary>
	/// Sets the amount of space before the paragraph.
	/// This is different than a newline, as this will increase space between successive paragraphs,
	/// which can't be achieved using newlines.
	/// </summary>
	/// <param name="val">The spacing (in points)</param>
	public void SetSpaceBefore(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetSpaceBefore(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the amount of space before the paragraph
	/// </summary>
	/// <returns> The space before the paragraph, returns NaN if the line height was automatically determined</returns>
	public double GetSpaceBefore() {
		// NaN is the starting value, so NaN comes back unless the native call writes a value; per
		// the return note this signals an automatically set spacing.
		double ret_val = System.Double.NaN;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetSpaceBefore(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the amount of space between two paragraphs
	/// </summary>
	/// <param name="val">The space after the paragraph (in points)</param>
	public void SetSpaceAfter(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetSpaceAfter(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the amount of space between two paragraphs
	/// </summary>
	/// <returns> The space after the paragraph, returns NaN if the line height was automatically determined</returns>
	public double GetSpaceAfter() {
		// As with the space before, NaN remains unless the native side supplies a value.
		double ret_val = System.Double.NaN;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetSpaceAfter(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the justification mode for the paragraph
	/// </summary>
	/// <param name="val">The justification mode</param>
	public void SetJustificationMode(Paragraph.TextJustification val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetJustificationMode(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Returns the justification mode for the paragraph
	/// </summary>
	/// <returns> The justification mode</returns>
	public Paragraph.TextJustification GetJustificationMode() {
		// e_invalid is the starting value; reading it back indicates an error, per the enum's own
		// note.
		Paragraph.TextJustification ret_val = Paragraph.TextJustification.e_invalid;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetJustificationMode(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the indentation level for the start of the paragraph
	/// </summary>
	/// <param name="val">Indentation level, in points</param>
	public void SetStartIndent(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetStartIndent(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the indentation level for the start of the paragraph
	/// </summary>
	/// <returns> The indentation level, in points</returns>
	public double GetStartIndent() {
		double ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetStartIndent(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the indentation level for the end of the paragraph
	/// </summary>
	/// <param name="val">Indentation level, in points</param>
	public void SetEndIndent(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetEndIndent(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the indentation level for the paragraph's end
	/// </summary>
	/// <returns> Indentation level, in points</returns>
	public double GetEndIndent() {
		double ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetEndIndent(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the first line indentation of the paragraph
	/// </summary>
	/// <param name="val">The indentation level, in points</param>
	public void SetTextIndent(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetTextIndent(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the first line indentation of the paragraph
	/// </summary>
	/// <returns> The indentation level, in points</returns>
	public double GetTextIndent() {
		double ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetTextIndent(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the border of the paragraph
	/// </summary>
	/// <param name="thickness">The thickness of the border</param>
	/// <param name="red">The red color component, in the [0,255] range</param>
	/// <param name="green">The green color component, in the [0,255] range</param>
	/// <param name="blue">The blue color component, in the [0,255] range</param>
	public void SetBorder(double thickness, byte red, byte green, byte blue) {
		// One call sets both thickness and colour; only the thickness can be read back through
		// this class.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetBorder(this.u, thickness, red, green, blue));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the border thickness for this paragraph
	/// </summary>
	/// <returns> The border thickness</returns>
	public double GetBorderThickness() {
		double ret_val = 0.0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetBorderThickness(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Adds a tab stop at the specified position
	/// </summary>
	/// <param name="val">The distance from the minimum positioning ancestor, in points</param>
	public void AddTabStop(double val) {
		// Positions are in points from the minimum positioning ancestor, the same reference used
		// by GetNextTabStop.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphAddTabStop(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the next tab stop from the specified position
	/// </summary>
	/// <param name="val">The distance from the minimum positioning ancestor, in points</param>
	/// <returns> The next tab stop</returns>
	public double GetNextTabStop(double val) {
		double ret_val = 0;
		// The query position goes in by value and the result comes back through ref; zero is
		// returned if nothing is written.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetNextTabStop(this.u, val, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the default tab stop value for this paragraph
	/// </summary>
	/// <param name="val">The default tab stop</param>
	public void SetDefaultTabStop(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetDefaultTabStop(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the default tab stop for this paragraph
	/// </summary>
	/// <returns> The default tab stop, in points</returns>
	public double GetDefaultTabStop() {
		double ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetDefaultTabStop(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the number of spaces per tab
	/// </summary>
	/// <param name="val">The number of spaces per tab</param>
	public void SetSpacesPerTab(uint val) {
		// The count is unsigned, so a negative spaces-per-tab value cannot be passed.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetSpacesPerTab(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the number of spaces per tab
	/// </summary>
	/// <returns> The number of spaces per tab</returns>
	public uint GetSpacesPerTab() {
		uint ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphGetSpacesPerTab(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets if the paragraph text should be displayed from right to left
	/// </summary>
	/// <param name="val">If true sets the display direction to right to left</param>
	public void SetDisplayRtl(bool val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphSetDisplayRtl(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Checks if the paragraph text should be displayed from right to left
	/// </summary>
	/// <returns> True if the text should be displayed from right to left</returns>
	public bool IsDisplayRtl() {
		bool ret_val = false;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ParagraphIsDisplayRtl(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

}

}
