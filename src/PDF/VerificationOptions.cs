/*
 * Wraps two native handles used in signature verification. VerificationOptions creates its handle
 * when constructed. AddTrustedCertificate pins a DER byte array and hands its address and length
 * to native code. TrustVerificationResult adopts a handle created elsewhere and reads its success
 * flag and result text from it. Both classes free their handle through Destroy, whether it is
 * reached from Dispose or from the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using pdftron.Common;
using pdftronprivate.trn;

namespace pdftron.PDF
{
    /// <summary>
    /// What a verification trusts: the certificates added to it.
    /// </summary>
    public class VerificationOptions : IDisposable
    {
        internal IntPtr m_impl = IntPtr.Zero;

        public VerificationOptions()
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_VerificationOptionsCreate(ref m_impl));
        }

        ~VerificationOptions()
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

        public void Destroy()
        {
            if (m_impl != IntPtr.Zero)
            {
                // Zeroing before the native destroy makes repeated Destroy calls, and the
                // finalizer after Dispose, no-ops.
                IntPtr temp = m_impl; m_impl = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_VerificationOptionsDestroy(temp));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Trusts the certificate given as DER bytes.
        /// </summary>
        public void AddTrustedCertificate(byte[] in_certificate_buf)
        {
            // Pinning stops the GC from moving the array while native code reads it through the
            // raw address.
            GCHandle pin = GCHandle.Alloc(in_certificate_buf, GCHandleType.Pinned);
            try
            {
                // The length goes over as a pointer-sized value; an empty array passes length 0.
                PDFNetException.REX(PDFNetPINVOKE.TRN_VerificationOptionsAddTrustedCertificate(m_impl, pin.AddrOfPinnedObject(), new IntPtr(in_certificate_buf.Length)));
            }
            finally
            {
                // Unpinning in finally runs even when REX throws, so a failed call leaves the
                // array movable again.
                pin.Free();
            }
            GC.KeepAlive(this);
        }
    }

    public class VerificationResult
    {
        /// <summary>
        /// The values are implicit and numbered from 0 in declaration order, so e_digest_invalid is
        /// 0 and e_no_digest_status is 3.
        /// </summary>
        public enum DigestStatus
        {
            e_digest_invalid,
            e_digest_verified,
            e_digest_verification_disabled,
            e_no_digest_status
        }

        public enum TrustStatus
        {
            e_trust_verified,
            e_untrusted,
            e_trust_verification_disabled,
            e_no_trust_status
        }
    }

    /// <summary>
    /// The outcome of checking a signer's certificate against the trusted ones.
    /// </summary>
    public class TrustVerificationResult : IDisposable
    {
        internal IntPtr m_impl = IntPtr.Zero;

        /// <summary>
        /// Takes ownership of impl_ptr. Destroy later frees it, so the same handle must not be
        /// wrapped twice.
        /// </summary>
        public TrustVerificationResult(IntPtr impl_ptr)
        {
            m_impl = impl_ptr;
        }

        ~TrustVerificationResult()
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

        public void Destroy()
        {
            if (m_impl != IntPtr.Zero)
            {
                IntPtr temp = m_impl; m_impl = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_TrustVerificationResultDestroy(temp));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns true when the signer's certificate is trusted.
        /// </summary>
        public bool WasSuccessful()
        {
            bool ret = false;
            PDFNetException.REX(PDFNetPINVOKE.TRN_TrustVerificationResultWasSuccessful(m_impl, ref ret));
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns the trust check's result as text.
        /// </summary>
        public string GetResultString()
        {
            // Starts as an empty wrapper; the native call writes a newly created string handle
            // into mp_impl.
            UString ret = new UString();
            PDFNetException.REX(PDFNetPINVOKE.TRN_TrustVerificationResultGetResultString(m_impl, ref ret.mp_impl));
            GC.KeepAlive(this);
            // Copies the native text into a managed string and frees the native string in one
            // step.
            return ret.ConvToManagedStrAndDestroy();
        }
    }
}
