using System;
using pdftron.Common;
using pdftron.PDF;

namespace pdftron.Layout {

/// <summary>
/// The root of a content tree of paragraphs, tables and lists, laid out into pages by
/// PaginateToPDF.
/// </summary>
public class FlowDocument : IDisposable {
	private IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// Creates an empty document.
	/// </summary>
	public FlowDocument() {
		PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentCreate(ref m_impl));
	}

	~FlowDocument() {
		Dispose(false);
	}

	/// <summary>
	/// Releases the native document and its content tree.
	/// </summary>
	public void Dispose() {
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing) {
		if (m_impl != IntPtr.Zero) {
			IntPtr temp = m_impl; m_impl = IntPtr.Zero;
			PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentDestroy(temp));
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Adds an empty paragraph at the end of the document.
	/// </summary>
	public Paragraph AddParagraph() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentAddParagraph(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		return new Paragraph(ret_ptr, this);
	}

	/// <summary>
	/// Adds a paragraph holding text at the end of the document.
	/// </summary>
	public Paragraph AddParagraph(String text) {
		pdftronprivate.trn.UString text_upriv = pdftronprivate.trn.UString.ConvertToUString(text);
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentAddParagraphWithText(this.m_impl, text_upriv.mp_impl, ref ret_ptr));
		GC.KeepAlive(text_upriv);
		GC.KeepAlive(this);
		return new Paragraph(ret_ptr, this);
	}

	/// <summary>
	/// Adds an empty table at the end of the document.
	/// </summary>
	public Table AddTable() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentAddTable(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		return new Table(ret_ptr, this);
	}

	/// <summary>
	/// Adds an empty list at the end of the document.
	/// </summary>
	public List AddList() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentAddList(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		return new List(ret_ptr, this);
	}

	/// <summary>
	/// Lays the tree out into the pages of a new document.
	/// </summary>
	public PDFDoc PaginateToPDF() {
		IntPtr ret_ptr = IntPtr.Zero;
		PDFNetException.REX(PDFNetPINVOKE.TRN_FlowDocumentPaginateToPDF(this.m_impl, ref ret_ptr));
		GC.KeepAlive(this);
		return new PDFDoc(ret_ptr);
	}

}

}
