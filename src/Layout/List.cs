using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A list node is a vertical arrangement of items ListItems where each list item can hold any other
/// ContentNode.
///
/// A list can also hold items whose content is paragraphs but may be numbered or have a bullet shape prepended.
/// </summary>
public class List : ContentNode {
	/// <summary>
	/// Specifies a number format for a list item
	/// </summary>
	public enum NumberFormat {
		/// <summary>A format based on (bulleting)</summary>
		e_none = 0,
		/// <summary>A numerical format 0, 1, 2, ...</summary>
		e_decimal,
		/// <summary>lowercase roman numbers format i, ii, iii, iv, ...</summary>
		e_lower_roman,
		/// <summary>uppercase roman numbers format I, II, III, IV, ...</summary>
		e_upper_roman,
		/// <summary>lowercase letter numbering a, b, c ...</summary>
		e_lower_letter,
		/// <summary>uppercase letter numbering A, B, C ...</summary>
		e_upper_letter,
		/// <summary>Ordinal format using numbers 1st, 2nd, 3rd, ...</summary>
		e_ordinal,
		/// <summary>Ordinal format using text e.g. first, second, third, ...</summary>
		e_ordinal_text,
		/// <summary>Chinese counting format of numbering</summary>
		e_chinese_counting,
		/// <summary>"Financial" chinese counting format of numbering</summary>
		e_chinese_counting_thousand,
		/// <summary>Numbering using text e.g. one, two, three, four, ...</summary>
		e_cardinal_text,
		/// <summary>A numerical format of the form 00, 01, 02, 03, ..., 09, 10, 11, ..., 99.</summary>
		e_decimal_zero
	}

	/// <summary> Pointer to the underlying implementation</summary>
	protected IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// A list has two handles: the element handle u, used by the base-class casts and styling, and
	/// the list handle m_impl, used by the list calls. The base constructor receives zero, and u is
	/// then set from the converted value.
	/// </summary>
	public List(IntPtr impl, Object reference) : base(IntPtr.Zero, reference) {
		IntPtr ret = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListAsContentElement(impl, ref ret));
		this.u = ret;

		this.m_impl = impl;
	}

	/// <summary>
	/// Sets the number format for the list items.
	///
	/// Note: That cascading styles are only supported for children that are lists.
	/// Items that are paragraphs will not cascade.
	/// </summary>
	/// <param name="format">How to number the list items</param>
	public void SetNumberFormat(List.NumberFormat format) {
		// The defaults are a "." suffix and no cascading to sub-lists.
		this.SetNumberFormat(format, ".", false);
	}

	/// <summary>
	/// Sets the number format for the list items along with the way they will be numbered.
	///
	/// Note: That cascading styles are only supported for children that are lists.
	/// Items that are paragraphs will not cascade.
	/// </summary>
	/// <param name="format">How to number the list items</param>
	/// <param name="suffix">A decimal base10 suffix that will appear after the number e.g. '.' for the format
	/// "\a4.", to number a list item 4 with a suffix of '.'</param>
	/// <param name="cascade">If true the numbering format will cascade to all sub-lists of this element.</param>
	public void SetNumberFormat(List.NumberFormat format, String suffix, bool cascade) {
		pdftronprivate.trn.UString suffix_upriv = pdftronprivate.trn.UString.ConvertToUString(suffix);
		// Cascading affects only child lists; items that are paragraphs keep their own format.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListSetNumberFormat(this.m_impl, format, suffix_upriv.mp_impl, cascade));
		GC.KeepAlive(suffix_upriv);
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Retrieve the style of the label (e.g. bullet point or the number) that appears next to the list item.
	/// </summary>
	/// <returns> The label style</returns>
	public TextStyledElement GetLabelStyle() {
		IntPtr ret_ptr = IntPtr.Zero;
		// The label style is the list's own style for its labels, apart from the element handle u
		// that styles the list's content.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListGetLabelStyle(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		// Passing m_ref rather than this means the style wrapper does not keep this List wrapper
		// alive, only the document reference.
		return new TextStyledElement(ret_ptr, m_ref);
	}

	/// <summary>
	/// Sets the starting index for a list item. Note that this has no affect on sub-lists.
	/// </summary>
	/// <param name="index">The new starting index</param>
	public void SetStartIndex(int index) {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListSetStartIndex(this.m_impl, index));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Adds a new item to the end of the list.
	/// </summary>
	/// <returns> The list item that was added to the end of the list.</returns>
	public ListItem AddItem() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListAddItem(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		// The item is given the document reference, not this list, so the item wrapper does not
		// keep the list wrapper alive.
		return new ListItem(ret_ptr, m_ref);
	}

	/// <summary>
	/// If the last item was a sub-list, then add a list. Otherwise this
	/// method does nothing.
	/// </summary>
	public void ContinueList() {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListContinueList(this.m_impl));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

	/// <summary>
	/// Gets 0-indexed indentation level of the list in the complete list-tree.
	/// The root has a 0-index, each successive depth from the root increments this value.
	/// </summary>
	/// <returns> The 0-indexed indentation level</returns>
	public int GetIndentationLevel() {
		// -1 is the starting value and comes back only if the native call writes nothing.
		int ret_val = -1;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListGetIndentationLevel(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Gets the numeric list ID for the list. This is only available after layout.
	/// </summary>
	/// <returns> The list identifier or if not found or unavailable returns -1</returns>
	public int GetListIdentifier() {
		// -1 is the starting value, matching the documented result when the identifier is not
		// found or not yet available.
		int ret_val = -1;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ListGetListIdentifier(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

}

}
