using System;
using pdftron.Common;

namespace pdftron.Layout {
/// <summary>
/// A marker that allows us to define different types (Tables, Paragraphs, Lists, TextRuns etc)
/// that need to be handled in a distinct manner.
/// </summary>
public class ContentElement {
	/// <summary> A reference to the PDFDoc</summary>
	protected Object m_ref;

	/// <summary> The handle to the concrete class</summary>
	protected IntPtr u = IntPtr.Zero;

	/// <summary>
	/// The handle is not freed by this class; m_ref holds the owner so the element outlives none of
	/// its owners.
	/// </summary>
	public ContentElement(IntPtr impl, Object reference) {
		this.u = impl;
		this.m_ref = reference;
	}

	/// <summary>
	/// Reinterprets this object as a ContentNode
	/// </summary>
	/// <returns> This object as a ContentNode or null if it can't be done</returns>
	public ContentNode AsContentNode() {
		IntPtr ret_ptr = IntPtr.Zero;
		// A zero handle means the element is of a different kind, and the method then returns null
		// rather than raising.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsContentNode(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			// Passing this as the reference keeps the source element, and through it the document,
			// alive while the cast result is in use.
			return new ContentNode(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a TextRun
	/// </summary>
	/// <returns> This object as a TextRun or null if it can't be done</returns>
	public TextRun AsTextRun() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsTextRun(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new TextRun(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a Paragraph
	/// </summary>
	/// <returns> This object as a Paragraph or null if it can't be done</returns>
	public Paragraph AsParagraph() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsParagraph(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new Paragraph(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a TableCell
	/// </summary>
	/// <returns> This object as a TableCell or null if it can't be done</returns>
	public TableCell AsTableCell() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsTableCell(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new TableCell(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a TableRow
	/// </summary>
	/// <returns> This object as a TableRow or null if it can't be done</returns>
	public TableRow AsTableRow() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsTableRow(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new TableRow(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a Table
	/// </summary>
	/// <returns> This object as a Table or null if it can't be done</returns>
	public Table AsTable() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsTable(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new Table(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a List
	/// </summary>
	/// <returns> This object as a List or null if it can't be done</returns>
	public List AsList() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsList(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new List(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets this object as a ListItem
	/// </summary>
	/// <returns> This object as a ListItem or null if it can't be done</returns>
	public ListItem AsListItem() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentElementAsListItem(this.u, ref ret_ptr));
		if (ret_ptr != IntPtr.Zero) {
			return new ListItem(ret_ptr, this);
		}
		return null;
	}

	/// <summary>
	/// This method returns the text styling element that influences how the element will be displayed.
	/// </summary>
	/// <returns> A text styling element</returns>
	public TextStyledElement GetTextStyledElement() {
		// No native call is made here; the styling wrapper shares this element's handle, and this
		// element is passed as its reference so the handle stays valid.
		return new TextStyledElement(u, this);
	}

}

}
