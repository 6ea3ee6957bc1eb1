using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// Walks a node's children in order: Current is valid while HasNext is true.
/// </summary>
public class ContentNodeIterator : IDisposable {
	private IntPtr m_impl = IntPtr.Zero;
	private Object m_ref;

	/// <summary>
	/// Wraps a native iterator; reference keeps the document that owns the nodes alive.
	/// </summary>
	public ContentNodeIterator(IntPtr impl, Object reference) {
		this.m_impl = impl;
		this.m_ref = reference;
	}

	~ContentNodeIterator() {
		Dispose(false);
	}

	/// <summary>
	/// Releases the native iterator.
	/// </summary>
	public void Dispose() {
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing) {
		if (m_impl != IntPtr.Zero) {
			IntPtr temp = m_impl; m_impl = IntPtr.Zero;
			PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorDestroy(temp));
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Returns true while Current is a valid child.
	/// </summary>
	public bool HasNext() {
		bool ret_val = false;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorHasNext(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	/// <summary>
	/// Returns the child the iterator is at.
	/// </summary>
	public ContentElement Current() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorCurrent(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return new ContentElement(ret_ptr, this.m_ref);
	}

	/// <summary>
	/// Moves to the next child.
	/// </summary>
	public void Next() {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorNext(this.m_impl));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

}

}
