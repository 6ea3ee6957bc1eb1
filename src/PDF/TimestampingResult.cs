namespace pdftron.PDF {
using pdftron;
using pdftron.SDF;
using pdftronprivate.trn;
using System;
using System.Runtime.InteropServices;

///<summary>The class implements an object created by the TimestampingTest call.</summary>
public class TimestampingResult : IDisposable
{
	internal IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// Internal constructor
	/// </summary>
	/// <param name="impl_ptr">
	/// Ni
	/// </param>
	public TimestampingResult(IntPtr impl_ptr)
	{
		// Takes ownership of the handle. Destroy releases it, so the same pointer must not be
		// wrapped twice.
		m_impl = impl_ptr;
	}

	~TimestampingResult()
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
			// The field is cleared first, so Dispose followed by the finalizer releases the handle
			// only once.
			IntPtr tmp = m_impl;
			m_impl = IntPtr.Zero;
			pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingResultDestroy(tmp));
		}
		GC.KeepAlive(this);
	}

	// Methods

	///<summary>Returns the test result.</summary>
	public bool GetStatus()
	{
		bool ret = false;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingResultGetStatus(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	///<summary>Returns the string containing the diagnostic information.</summary>
	public string GetString()
	{
		UString ret = new UString();
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingResultGetString(m_impl, ref ret.mp_impl));
		GC.KeepAlive(this);
		return ret.ConvToManagedStrAndDestroy();
	}

	///<summary>Checks if the timestamping verification result is available. It verifies only the
	/// timestamp response, not the received data.</summary>
	public bool HasResponseVerificationResult()
	{
		bool ret = false;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingResultHasResponseVerificationResult(m_impl, ref ret));
		GC.KeepAlive(this);
		return ret;
	}

	///<summary>If the timestamp response was verified, an object describing the result will be returned.
	/// An exception will be thrown if the response was not verified.Use HasResponseVerificationResult
	/// to check if the verification result is available.</summary>
	public EmbeddedTimestampVerificationResult GetResponseVerificationResult()
	{
		IntPtr ret = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingResultGetResponseVerificationResult(m_impl, ref ret));
		GC.KeepAlive(this);
		// The returned object owns this handle. Disposing it does not affect this result.
		return new EmbeddedTimestampVerificationResult(ret);
	}

	/// <summary>
	/// Gets the content of Timestamp request. It can be checked against
	/// actual content to identify Timestamping server status.
	/// </summary>
	public byte[] GetData()
	{
		IntPtr vector = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingResultGetData(m_impl, ref vector));
		IntPtr buffer = IntPtr.Zero;
		IntPtr bsize = IntPtr.Zero;
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_VectorGetData(vector, ref buffer));
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_VectorGetSize(vector, ref bsize));
		// ToInt32 throws if the native size exceeds int range. A zero size gives an empty array,
		// and Marshal.Copy copies nothing.
		int buffer_size = bsize.ToInt32();
		byte[] result = new byte[buffer_size];
		Marshal.Copy(buffer, result, 0, buffer_size);
		PDFNetPINVOKE.TRN_VectorDestroyKeepContents(vector); // this frees 'vector', but keeps its contents alive since we just copied bytes to a separate managed byte[] above.
		// Keeps this object alive until the vector is copied and freed.
		GC.KeepAlive(this);
		return result;
	}
		
};

}
