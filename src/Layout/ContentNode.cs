using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// A content node can be any content element that isn't a text run.
/// </summary>
public class ContentNode : ContentElement {
	public ContentNode(IntPtr impl, Object reference) : base(impl, reference) {}

	/// <summary>
	/// Returns an iterator over each sub-element of this element
	/// </summary>
	/// <returns> An iterator over each element in this node</returns>
	public ContentNodeIterator GetContentNodeIterator() {
		IntPtr ret_ptr = IntPtr.Zero;
		// The iterator takes this node as its reference, so the node stays alive while iteration
		// is in progress.
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeGetContentNodeIterator(u, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return new ContentNodeIterator(ret_ptr, this);
	}

}

}
