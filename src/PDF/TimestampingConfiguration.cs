namespace pdftron.PDF {
using pdftron;
using pdftron.SDF;
using pdftronprivate.trn;
using System;

///<summary>The class holds the configuration information needed to access the Timestamping server.
/// The server can be set to Adobe Timestamp or any other compatible Timestamp authority</summary>
public class TimestampingConfiguration : IDisposable
{
	/// <summary>
	/// The native create call writes this handle directly. If REX then throws, the finalizer still
	/// runs Destroy on whatever the field holds.
	/// </summary>
	internal IntPtr m_impl = IntPtr.Zero;

	/// <summary>
	/// Internal constructor
	/// </summary>
	/// <param name="impl_ptr">
	/// Ni
	/// </param>
	public TimestampingConfiguration(IntPtr impl_ptr)
	{
		m_impl = impl_ptr;
	}

	~TimestampingConfiguration()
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
			IntPtr tmp = m_impl;
			m_impl = IntPtr.Zero;
			pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationDestroy(tmp));
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Constructor. By default, the timestamping Nonce is not verified.
	/// </summary>
	public TimestampingConfiguration(string in_url)
	{
		UString in_urlUS = UString.ConvertToUString(in_url);
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationCreateFromURL(in_urlUS.mp_impl, ref m_impl));
		// Keeps the temporary UString, and its native string, from being finalized before the
		// native call has returned.
		GC.KeepAlive(in_urlUS);
		GC.KeepAlive(this);
	}

	///<summary>The method sets the URL of the timestamping server.</summary>
	public void SetTimestampAuthorityServerURL(string in_url)
	{
		UString in_urlUS = UString.ConvertToUString(in_url);
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationSetTimestampAuthorityServerURL(m_impl, in_urlUS.mp_impl));
		GC.KeepAlive(in_urlUS);
		GC.KeepAlive(this);
	}

	///<summary>This method sets the username for authentication on the timestamping server. If the server does not require it this call can be skipped.</summary>
	public void SetTimestampAuthorityServerUsername(string in_username)
	{
		UString in_usernameUS = UString.ConvertToUString(in_username);
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationSetTimestampAuthorityServerUsername(m_impl, in_usernameUS.mp_impl));
		GC.KeepAlive(in_usernameUS);
		GC.KeepAlive(this);
	}

	///<summary>Sets the password for authentication on the timestamping server. If the server does not require it this call can be skipped.</summary>
	public void SetTimestampAuthorityServerPassword(string in_password)
	{
		UString in_passwordUS = UString.ConvertToUString(in_password);
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationSetTimestampAuthorityServerPassword(m_impl, in_passwordUS.mp_impl));
		GC.KeepAlive(in_passwordUS);
		GC.KeepAlive(this);
	}

	///<summary>The method switches on or off the feature using the client nonce in the timestamping request.</summary>
	public void SetUseNonce(bool in_use_nonce)
	{
		// Applies only to requests made after this call, including TestConfiguration.
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationSetUseNonce(m_impl, in_use_nonce));
		GC.KeepAlive(this);
	}

	///<summary>This method is used to test whether the server is accessible and if the server
	/// responses to the request are valid and can pass verification process.</summary>
	public TimestampingResult TestConfiguration(VerificationOptions in_opts)
	{
		IntPtr ret = IntPtr.Zero;
		// A null in_opts throws NullReferenceException here, before any native call or network
		// request.
		pdftron.Common.PDFNetException.REX(PDFNetPINVOKE.TRN_TimestampingConfigurationTestConfiguration(m_impl, in_opts.m_impl, ref ret));
		GC.KeepAlive(in_opts);
		GC.KeepAlive(this);
		// The caller owns the returned result and should dispose it to release the native object.
		return new TimestampingResult(ret);
	}


};

}
