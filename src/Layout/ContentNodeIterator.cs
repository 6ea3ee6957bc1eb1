using System;
using pdftron.Common;

namespace pdftron.Layout {

/// <summary>
/// Walks a node's children in order: Current is valid while HasNext is true.
/// </summary>
public class ContentNodeIterator : IDisposable {
	private IntPtr m_impl = IntPtr.Zero;
	private Object m_ref;

	public ContentNodeIterator(IntPtr impl, Object reference) {
		this.m_impl = impl;
		this.m_ref = reference;
	}

	~ContentNodeIterator() {
		Dispose(false);
	}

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

	public bool HasNext() {
		bool ret_val = false;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorHasNext(this.m_impl, ref ret_val));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return ret_val;
	}

	public ContentElement Current() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorCurrent(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
		return new ContentElement(ret_ptr, this.m_ref);
	}

	public void Next() {
		PDFNetException.REX(PDFNetPINVOKE.TRN_ContentNodeIteratorNext(this.m_impl));
		GC.KeepAlive(this);
		GC.KeepAlive(this.m_ref);
	}

}

}
