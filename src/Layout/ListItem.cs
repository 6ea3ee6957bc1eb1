using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A node that represents a list item.
///
/// A ListItem can hold various ContentNodes.
/// </summary>
public class ListItem : ContentNode {
	/// <summary> Pointer to the underlying implementation</summary> 
	protected IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// Like List, this keeps a list-item handle in m_impl for item calls and a converted element
	/// handle in u for the base-class calls.
	/// </summary>
	public ListItem(IntPtr impl, Object reference) : base(IntPtr.Zero, reference) {
		IntPtr ret = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemAsContentElement(impl, ref ret));
		this.u = ret;

		this.m_impl = impl;
	}

	/// <summary>
	/// Adds a paragraph to the end of the list item.
	/// </summary>
	/// <returns> The paragraph that was added</returns>
	public Paragraph AddParagraph() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemAddParagraph(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		// The paragraph is tied to the document reference, not to this item wrapper.
		return new Paragraph(ret_ptr, m_ref);
	}

	/// <summary>
	/// Adds a paragraph with a single text element to the end of the list item.
	/// </summary>
	/// <param name="text">The text element to initialize the paragraph with</param>
	/// <returns> The paragraph that was added</returns>
	public Paragraph AddParagraph(String text) {
		pdftronprivate.trn.UString text_upriv = pdftronprivate.trn.UString.ConvertToUString(text);
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemAddParagraphWithText(this.m_impl, text_upriv.mp_impl, ref ret_ptr));
		GC.KeepAlive(text_upriv);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return new Paragraph(ret_ptr, m_ref);
	}

	/// <summary>
	/// Adds a list to the end of the list item.
	///
	/// The List is represented as its generic ContentNode type.
	/// </summary>
	/// <returns> The list that was added</returns>
	public List AddList() {
		IntPtr ret_ptr = IntPtr.Zero;
		// The returned list handle is converted by the List constructor, which makes a second
		// native call.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemAddList(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return new List(ret_ptr, m_ref);
	}

	/// <summary>
	/// Gets the 0-indexed indentation level of the list containing this list item in the complete list-tree.
	/// The root has a 0-index, each successive depth from the root increments this value.
	/// </summary>
	/// <returns> The 0-indexed indentation level</returns>
	public int GetIndentationLevel() {
		// The starting value here is 0, so an unwritten result reads as the root level rather than
		// -1.
		int ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemGetIndentationLevel(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Gets the numeric list ID for the list containing this list item. This is only available after layout.
	/// </summary>
	/// <returns> The list identifier or if not found or unavailable returns -1</returns>
	public int GetListIdentifier() {
		// The starting value is 0, unlike List, which starts at -1; a -1 for a missing ID must
		// come from the native call.
		int ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemGetListIdentifier(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Gets the item index of this list item with its current parent.
	/// This is only available after layout.
	/// </summary>
	/// <returns> The item index or -1 if the parent is not a list or the list bullets
	/// are not available.</returns>
	public int GetItemIndex() {
		// Starts at 0, so any -1 result must come from the native call.
		int ret_val = 0;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListItemGetItemIndex(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

}

}
