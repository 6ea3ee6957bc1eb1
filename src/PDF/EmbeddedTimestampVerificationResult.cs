namespace pdftron.PDF {
using pdftron;
using pdftron.Crypto;
using pdftron.SDF;
using pdftronprivate.trn;
using System;

///<summary>The class implements a result of the EmbeddedTimestampVerifier.Verify call.</summary>
public class EmbeddedTimestampVerificationResult : IDisposable
{
	/// <summary>
	/// Owned native handle. Zero means it was never set or was already destroyed, and every method
	/// passes it unchecked to the native call.
	/// </summary>
	internal IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// Internal constructor
	/// </summary>
	/// <param name="impl_ptr">
	/// Ni
	/// </param>
	public EmbeddedTimestampVerificationResult(IntPtr impl_ptr)
	{
		// The wrapper takes ownership: Destroy releases this handle, so wrapping the same pointer
		// twice would release it twice.
		m_impl = impl_ptr;
	}

	/// <summary>
	/// Releases the native object even if Dispose was never called, though then on the finalizer
	/// thread.
	/// </summary>
	~EmbeddedTimestampVerificationResult()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
	}

	protected virtual void Dispose(bool disposing)
	{
		Destroy();
	}

	///<summary>Destroys this object</summary>
	public void Destroy()
	{
		if (m_impl != IntPtr.Zero)
		{
			// The field is cleared before the native destroy, so a later Dispose or finalizer call
			// skips the release even if that call throws.
			IntPtr tmp = m_impl;
			m_impl = IntPtr.Zero;
			pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultDestroy(tmp));
		}
		// Keeps this object reachable until here, so the finalizer cannot destroy the handle while
		// a native call still uses it.
		GC.KeepAlive(this);
	}

	// Methods

	///<summary>Returns the result of the verification of the timestamp embedded in a PDF file.</summary>
	public bool GetVerificationStatus()
	{
		bool ret = false;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetVerificationStatus(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	///<summary>Returns the result of the verification of the global hash of the PDF file. This verification is
	/// part of the CMS digest verification.</summary>
	public VerificationResult.DigestStatus GetCMSDigestStatus()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetCMSDigestStatus(m_impl, ref ret));
		GC.KeepAlive(this);
		// The native side writes the enum into a pointer-sized value. It is narrowed to int before
		// the cast, so only values in int range map correctly.
		return (VerificationResult.DigestStatus) (int) ret;
	}

	///<summary>Returns the result of the verification of the hash of the
	/// signed data. It is not set if CMS digest does not pass.</summary>
	public VerificationResult.DigestStatus GetMessageImprintDigestStatus()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestStatus(m_impl, ref ret));
		GC.KeepAlive(this);
		return (VerificationResult.DigestStatus) (int) ret;
	}

	///<summary>Returns the result of the verification of the time-stamp's certificate.</summary>
	public VerificationResult.TrustStatus GetTrustStatus()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetTrustStatus(m_impl, ref ret));
		GC.KeepAlive(this);
		return (VerificationResult.TrustStatus) (int) ret;
	}

	///<summary>Return the result of the CMS digest verification as a string.</summary>
	public string GetCMSDigestStatusAsString()
	{
		pdftronprivate.trn.UString ret = new pdftronprivate.trn.UString();
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetCMSDigestStatusAsString(m_impl, ref ret.mp_impl));
		GC.KeepAlive(this);
		// Copies the native string into a managed one and then frees the native string.
		return ret.ConvToManagedStrAndDestroy();
	}

	///<summary>Return the result of the message imprint digest verification as a string.</summary>
	public string GetMessageImprintDigestStatusAsString()
	{
		pdftronprivate.trn.UString ret = new pdftronprivate.trn.UString();
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestStatusAsString(m_impl, ref ret.mp_impl));
		GC.KeepAlive(this);
		return ret.ConvToManagedStrAndDestroy();
	}

	///<summary>Return the result of the trust verification as a string.</summary>
	public string GetTrustStatusAsString()
	{
		pdftronprivate.trn.UString ret = new pdftronprivate.trn.UString();
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetTrustStatusAsString(m_impl, ref ret.mp_impl));
		GC.KeepAlive(this);
		return ret.ConvToManagedStrAndDestroy();
	}

	///<summary>Checks if the time-stamp's certificate was verified.</summary>
	public bool HasTrustVerificationResult()
	{
		bool ret = false;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultHasTrustVerificationResult(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	///<summary>Returns the verification result of the time-stamp's certificate.An exception will be thrown if no
	/// trust verification result is available. You should first call HasTrustVerificationResult to see if there
	/// is trust verification result.</summary>
	public TrustVerificationResult GetTrustVerificationResult()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetTrustVerificationResult(m_impl, ref ret));
		GC.KeepAlive(this);
		// The returned wrapper owns the new handle and releases it on its own Dispose or
		// finalization.
		return new TrustVerificationResult(ret);
	}

	///<summary>Returns the digest algorithm used for the CMS signature verification.</summary>
	public DigestAlgorithm.Type GetCMSSignatureDigestAlgorithm()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetCMSSignatureDigestAlgorithm(m_impl, ref ret));
		GC.KeepAlive(this);
		return (DigestAlgorithm.Type)(int) ret;
	}

	///<summary>Returns the digest algorithm used for the timestamping.</summary>
	public DigestAlgorithm.Type GetMessageImprintDigestAlgorithm()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetMessageImprintDigestAlgorithm(m_impl, ref ret));
		GC.KeepAlive(this);
		return (DigestAlgorithm.Type)(int) ret;
	}

	///<summary>Returns a notes about currently unsupported features and those that
	/// do not comply with the RFC 3161 specification.</summary>
	public string[] GetUnsupportedFeatures()
	{
		IntPtr vec = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_EmbeddedTimestampVerificationResultGetUnsupportedFeatures(m_impl, ref vec));
		IntPtr sz = IntPtr.Zero;
		PDFNetPINVOKE.TRN_VectorGetSize(vec, ref sz);
		// ToInt32 throws OverflowException if the native size exceeds int range. A size of zero
		// yields an empty array.
		int count = sz.ToInt32();
		string[] res_arr = new string[count];
		for(int i = 0; i < count; i++)
		{
			IntPtr ele = IntPtr.Zero;
			PDFNetPINVOKE.TRN_VectorGetAt(vec, new IntPtr(i), ref ele);
			// Each element is wrapped in a UString, which destroys it after conversion.
			res_arr[i] = new UString(ele).ConvToManagedStrAndDestroy();
		}
		// Frees only the vector itself. The elements were already destroyed one by one above.
		PDFNetPINVOKE.TRN_VectorDestroyKeepContents(vec);
		GC.KeepAlive(this);
		return res_arr;
	}

};

}
