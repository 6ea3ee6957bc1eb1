using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A cell which can be part of rows of a table allowing for tabular formatting of text.
/// A cell can take up multiple cells by merging.
/// </summary>
public class TableCell : ContentNode {
	/// <summary>
	/// Cells use the shared element handle u, as other plain content nodes do.
	/// </summary>
	public TableCell(IntPtr impl, Object reference) : base(impl, reference) {}

	/// <summary>
	/// Values for the horizontal text alignment of the cell
	/// </summary>
	public enum CellAlignmentHorizontal {
		/// <summary>Text will be aligned to the left of this cell</summary>
		e_left = 1,
		/// <summary>Text will be aligned to the middle of this cell</summary>
		e_middle = 2,
		/// <summary>Text will be aligned to the right of this cell</summary>
		e_right = 3
	}

	/// <summary>
	/// Values for the vertical text alignment of the cell
	/// </summary>
	public enum CellAlignmentVertical {
		/// <summary>Text will be aligned to the top of this cell</summary>
		e_top = 1,
		/// <summary>Text will be aligned to the middle of this cell</summary>
		e_center = 2,
		/// <summary>Text will be aligned to the bottom of this cell</summary>
		e_bottom = 3
	}

	/// <summary>
	/// Creates a new "sub-paragraph" and adds it to this TableCell
	/// </summary>
	/// <returns> The paragraph added</returns>
	public Paragraph AddParagraph() {
		// The new paragraph is wrapped before the KeepAlive calls, so this cell stays reachable
		// until the wrapper exists.
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellAddParagraph(this.u, ref ret_ptr));
		Paragraph ret_val = new Paragraph(ret_ptr, this);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Creates a new "sub-paragraph" with a default text element with the given text and adds it to this TableCell
	/// </summary>
	/// <param name="text">The text</param>
	/// <returns> The paragraph added</returns>
	public Paragraph AddParagraph(String text) {
		IntPtr ret_ptr = IntPtr.Zero;
		pdftronprivate.trn.UString text_upriv = pdftronprivate.trn.UString.ConvertToUString(text);
		// The text is converted before the call and kept alive after it, so native code can read
		// it for the whole call.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellAddParagraphWithText(this.u, text_upriv.mp_impl, ref ret_ptr));
		Paragraph ret_val = new Paragraph(ret_ptr, this);
		GC.KeepAlive(text_upriv);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Creates a new "sub-table" and adds it to this TableCell
	/// </summary>
	/// <returns> The table added</returns>
	public Table AddTable() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellAddTable(this.u, ref ret_ptr));
		// The nested table is wrapped with this cell as its reference, so the cell outlives the
		// table wrapper.
		Table ret_val = new Table(ret_ptr, this);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Merges a cell to the right of this one with the rest of the cell
	/// </summary>
	/// <param name="num">The number of cells to merge</param>
	/// <returns> The merged cell</returns>
	public TableCell MergeCellsRight(uint num) {
		IntPtr ret_ptr = IntPtr.Zero;
		// The count is widened to a pointer-sized native integer; on a 64-bit process every uint
		// value fits.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellMergeCellsRight(this.u, (IntPtr)num, ref ret_ptr));
		// The merged cell is returned as a new wrapper; earlier wrappers for cells absorbed by the
		// merge are not updated here.
		TableCell ret_val = new TableCell(ret_ptr, this);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Merges a cell below with this one with the rest of the cell
	/// </summary>
	/// <param name="num">The number of cells to merge</param>
	/// <returns> The merged cell</returns>
	public TableCell MergeCellsDown(uint num) {
		IntPtr ret_ptr = IntPtr.Zero;
		// Works like the rightward merge, but the cells are joined downward into rows below.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellMergeCellsDown(this.u, (IntPtr)num, ref ret_ptr));
		TableCell ret_val = new TableCell(ret_ptr, this);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the background color of this cell
	/// </summary>
	/// <param name="red">The red color component, in the [0,255] range</param>
	/// <param name="green">The green color component, in the [0,255] range</param>
	/// <param name="blue">The blue color component, in the [0,255] range</param>
	public void SetBackgroundColor(byte red, byte green, byte blue) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellSetBackgroundColor(this.u, red, green, blue));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Sets the border color of this cell
	/// </summary>
	/// <param name="thickness">The thickness of the border</param>
	/// <param name="red">The red color component, in the [0,255] range</param>
	/// <param name="green">The green color component, in the [0,255] range</param>
	/// <param name="blue">The blue color component, in the [0,255] range</param>
	public void SetBorder(double thickness, byte red, byte green, byte blue) {
		// Thickness and colour are set together; GetBorderThickness reads only the thickness back.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellSetBorder(this.u, thickness, red, green, blue));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the border thickness for this cell
	/// </summary>
	/// <returns> The border thickness</returns>
	public double GetBorderThickness() {
		double ret_val = 0.0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellGetBorderThickness(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the vertical alignment of the text in this cell
	/// </summary>
	/// <param name="val">The vertical alignment</param>
	public void SetVerticalAlignment(TableCell.CellAlignmentVertical val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellSetVerticalAlignment(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the vertical alignment of the text in this cell
	/// </summary>
	/// <returns> The vertical alignment</returns>
	public TableCell.CellAlignmentVertical GetVerticalAlignment() {
		// e_top is only the starting value; the native call is expected to overwrite it.
		TableCell.CellAlignmentVertical ret_val = TableCell.CellAlignmentVertical.e_top;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellGetVerticalAlignment(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the horizontal alignment of the text in this cell
	/// </summary>
	/// <param name="val">The horizontal alignment</param>
	public void SetHorizontalAlignment(TableCell.CellAlignmentHorizontal val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellSetHorizontalAlignment(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the horizontal alignment of the text in this cell
	/// </summary>
	/// <returns> The horizontal alignment</returns>
	public TableCell.CellAlignmentHorizontal GetHorizontalAlignment() {
		// e_left is only the starting value; neither alignment enum defines a zero member.
		TableCell.CellAlignmentHorizontal ret_val = TableCell.CellAlignmentHorizontal.e_left;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellGetHorizontalAlignment(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the row height
	/// </summary>
	/// <param name="val">The height of the row (in points). If this is less than the table default row height, 
	///                it will be overridden by the default height. If set to 0.0, the cells will not
	///                be displayed</param>
	public void SetHeight(double val) {
		// Per its note, a height below the table default is raised to the default, and 0.0 hides
		// the cells.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellSetHeight(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the height of the row containing the cell (in points)
	/// </summary>
	/// <returns> The height of the row (in points)</returns>
	public double GetHeight() {
		double ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellGetHeight(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the cell span width
	/// </summary>
	/// <param name="val">The span width of the cell (in columns). It has to be a positive integer. If set to 0.0,
	///                the cell will not be displayed</param>
	public void SetWidth(double val) {
		// The width counts columns spanned, not points; the note asks for a positive whole number,
		// and 0.0 hides the cell.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellSetWidth(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the width of the span containing the cell (in columns).
	/// Merged cells are counted when returning the width of a spanning cell.
	/// </summary>
	/// <returns> The width of the span</returns>
	public double GetWidth() {
		double ret_val = 0;
		// Merged cells are included, so a cell merged with two cells to its right reports a width
		// of 3.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableCellGetWidth(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

}

}
