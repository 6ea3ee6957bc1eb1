using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A table is a collection of rows that are laid out vertically
/// allowing for tabular formatting of cells and their text.
/// </summary>
public class Table : ContentNode {
	/// <summary>
	/// Tables use the shared element handle u for all calls.
	/// </summary>
	public Table(IntPtr impl, Object reference) : base(impl, reference) {}

	/// <summary>
	/// Creates a new row and adds it to this table
	/// </summary>
	/// <returns> The row added</returns>
	public TableRow AddTableRow() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableAddTableRow(this.u, ref ret_ptr));
		TableRow ret_val = new TableRow(ret_ptr, this);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Returns the cell at the specified indexes
	/// </summary>
	/// <param name="column">The column of the cell</param>
	/// <param name="row">The row of the cell</param>
	/// <returns> The table cell</returns>
	public TableCell GetTableCell(uint column, uint row) {
		IntPtr ret_ptr = IntPtr.Zero;
		// Column comes before row, unlike the usual row-then-column order, and each index is
		// widened to a native integer.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableGetTableCell(this.u, (IntPtr)column, (IntPtr)row, ref ret_ptr));
		// A wrapper is built from whatever handle is returned; this method does not check it
		// against zero.
		TableCell ret_val = new TableCell(ret_ptr, this);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the default column width for this table
	/// </summary>
	/// <param name="val">The default column width</param>
	public void SetDefaultColumnWidth(double val) {
		// The default column width can be set but not read back through this class.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableSetDefaultColumnWidth(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the default row height for this table
	/// </summary>
	/// <returns> The default row height of this table</returns>
	public double GetDefaultRowHeight() {
		double ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableGetDefaultRowHeight(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Sets the default row height for this table
	/// </summary>
	/// <param name="val">The row height</param>
	public void SetDefaultRowHeight(double val) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableSetDefaultRowHeight(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Sets the border color of this table
	/// </summary>
	/// <param name="thickness">The thickness of the border</param>
	/// <param name="red">The red color component, in the [0,255] range</param>
	/// <param name="green">The green color component, in the [0,255] range</param>
	/// <param name="blue">The blue color component, in the [0,255] range</param>
	public void SetBorder(double thickness, byte red, byte green, byte blue) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableSetBorder(this.u, thickness, red, green, blue));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the border thickness for this table
	/// </summary>
	/// <returns> The border thickness</returns>
	public double GetBorderThickness() {
		double ret_val = 0.0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableGetBorderThickness(this.u, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Returns the number of rows that this table contains.
	/// </summary>
	/// <returns> The number of rows</returns>
	public uint GetNumRows() {
		IntPtr ret_ptr = IntPtr.Zero;
		// The native count is returned in a pointer-sized value and narrowed to uint.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableGetNumRows(this.u, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return (uint)ret_ptr;
	}

	/// <summary>
	/// Returns the number of columns that this table contains.
	/// </summary>
	/// <returns> The number of columns</returns>
	public uint GetNumColumns() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableGetNumColumns(this.u, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return (uint)ret_ptr;
	}

}

}
