using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A row represents a collection of cells that are laid out horizontally,
/// it is part of a table allowing for tabular formatting of text.
/// </summary>
public class TableRow : ContentNode {
	/// <summary>
	/// Rows use the shared element handle u for all calls.
	/// </summary>
	public TableRow(IntPtr impl, Object reference) : base(impl, reference) {}

	/// <summary>
	/// Adds a new cell to this row
	/// </summary>
	/// <returns> A table cell</returns>
	public TableCell AddTableCell() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableRowAddTableCell(this.u, ref ret_ptr));
		TableCell ret_val = new TableCell(ret_ptr, this);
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
	public void SetRowHeight(double val) {
		// Per its note, a height below the table default is raised to the default, and 0.0 hides
		// the cells.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableRowSetRowHeight(this.u, val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets the number of columns in this row
	/// </summary>
	/// <returns> The number of columns</returns>
	public uint GetNumColumns() {
		IntPtr ret_ptr = IntPtr.Zero;
		// The count comes back in a pointer-sized slot and is narrowed to uint; values above
		// uint.MaxValue would be truncated.
		PDFNetException.REX(PDFNetPINVOKE.TRN_TableRowGetNumColumns(this.u, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return (uint)ret_ptr;
	}

}

}
