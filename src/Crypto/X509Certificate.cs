using System;
using System.Runtime.InteropServices;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftronprivate.trn;

namespace pdftron.Crypto {
    /// <summary>
    /// An X509 certificate is used to bind an identity to a key pair via cryptographic signature.
    /// 
    /// The basic X509 certificate attributes are the Subject, or owner of the certificate, 
    /// valid time range (also called the Validity), 
    /// the public key and fingerprint (also called cryptographic thumbprint/checkum/hash)
    /// of the public key.
    /// 
    /// The Issuer is the party that created the certificate using a cryptographic signature.
    /// 
    /// Fields are also described by object identifiers, a hierarchical namespace registered
    /// with the International Standards Organization (ISO). The object identifiers are 
    /// further described in other cryptographic protocols such as PKCS. The fields can be
    /// have multiple values. For example, a certificate may have multiple common names.
    /// 
    /// Finally, extensions are fields which can have an OID and define additional data.
    /// </summary>
    public class X509Certificate : IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Native certificate handle owned by this wrapper. Zero means none was created or it has
        /// already been released, and every call below passes it on unchecked.
        /// </summary>
        internal IntPtr m_impl = IntPtr.Zero;
        #endregion

        #region Construct/Copy/Destroy

        /// <summary>
        /// 
        /// Used only when implementing custom class readers. Would not normally be used by the client.
        /// 
        /// </summary>
        /// <param name="impl_ptr">a pointer to an implementation</param>
        public X509Certificate(IntPtr impl_ptr)
        {
            // The wrapper takes over the handle: Destroy releases it on Dispose or finalization,
            // so the same handle must not be given to a second wrapper.
            m_impl = impl_ptr;
        }

        ~X509Certificate()
        {
            // The finalizer also releases the native object; once Dispose has run, m_impl is zero
            // and this call does nothing.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// <para>(Internal) 
        /// Disposing implemenattion whereby inheritors are able to define cleanup logic.
        /// </para>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            Destroy();
        }

        /// <summary>
        /// 
        /// Destroy the native bindings for the class
        /// 
        /// </summary>
        public void Destroy()
        {
            if (m_impl != IntPtr.Zero)
            {
                // The field is cleared before the native release so that if REX throws, a later
                // Dispose or the finalizer cannot release the same handle again. Repeated calls
                // are no-ops.
                IntPtr temp = m_impl; m_impl = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateDestroy(temp));
            }
            // Keeps this object reachable until the native call returns, so the finalizer cannot
            // run Destroy at the same time.
            GC.KeepAlive(this);
        }
        #endregion

        /// <summary>
        /// Create a certificate from a file
        /// </summary>
        /// <param name="in_certificate_path">a certificate file path</param>
        public X509Certificate(System.String in_certificate_path)
        {
            UString in_certificate_path_ = UString.ConvertToUString(in_certificate_path);
            // A failing load throws from the constructor through REX.
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateCreateFromFile(in_certificate_path_.mp_impl, ref m_impl));
            // Keeps the converted path alive until the native call has finished reading it.
            GC.KeepAlive(in_certificate_path_);
        }

        /// <summary>
        /// Create a certificate from a der encoded buffer
        /// </summary>
        /// <param name="in_cert_buf">a certificate buffer</param>
        public X509Certificate(byte[] in_cert_buf)
        {
            IntPtr in_cert_buf_ = IntPtr.Zero;
            // The array is pinned so the collector cannot move it while native code reads from its
            // address.
            GCHandle in_cert_buf_pin = GCHandle.Alloc(in_cert_buf, GCHandleType.Pinned);
            try
            {
                in_cert_buf_ = in_cert_buf_pin.AddrOfPinnedObject();
                // The length is passed as a pointer-sized byte count; the buffer is expected to
                // hold DER data.
                PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateCreateFromBuffer(in_cert_buf_, new IntPtr(in_cert_buf.Length), ref m_impl));
            }
            finally
            {
                // Freed in finally so a throwing create does not leave the array pinned.
                in_cert_buf_pin.Free();
            }
        }

        /// <summary>
        /// 
        /// Gets The X501 name identifying the entity that signed (and therefore issued) this certificate (if it was not self-signed).
        /// </summary>
        /// <returns>The issuer field</returns>
        public X501DistinguishedName GetIssuerField() 
        {
            IntPtr out_issuer_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetIssuerField(m_impl, ref out_issuer_ptr));
            // Keeps the certificate, and so m_impl, alive until the native call has returned;
            // without it the finalizer could release the handle mid-call.
            GC.KeepAlive(this);
            // The returned name owns its own handle and releases it when disposed, independently
            // of this certificate.
            return new X501DistinguishedName(out_issuer_ptr);
        }

        /// <summary>
        /// 
        /// Gets the identifier of the subject (which could be a name for self-signed cert)
        /// </summary>
        /// <returns>the subject field</returns>
	    public X501DistinguishedName GetSubjectField() 
        {
            IntPtr out_subject_field_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetSubjectField(m_impl, ref out_subject_field_ptr));
            GC.KeepAlive(this);
            return new X501DistinguishedName(out_subject_field_ptr);
        }

        /// <summary>
        /// Returns the Epoch time in seconds prior to which the certificate is not
        /// valid.
        /// </summary>
        /// <returns>the not before epoch time</returns>
        public long GetNotBeforeEpochTime() 
        {
            IntPtr out_epoch_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetNotBeforeEpochTime(m_impl, ref out_epoch_ptr));
            GC.KeepAlive(this);
            return Convert.ToInt64(out_epoch_ptr);
        }

        /// <summary>
        /// Returns the Epoch time in seconds after which the certificate is not
        /// valid.
        /// </summary>
        /// <returns>the not after epoch time</returns>
        public long GetNotAfterEpochTime() 
        {
            IntPtr out_epoch_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetNotAfterEpochTime(m_impl, ref out_epoch_ptr));
            GC.KeepAlive(this);
            return Convert.ToInt64(out_epoch_ptr);
        }

        /// <summary>
        /// Gets the raw X509 version number. Since 0 indicates version 1, and version 
        /// 1 certificates do not have version information, the raw X509 number is 
        /// simply the actual version number minus one.
        /// </summary>
        /// <returns>the raw x509 version number</returns>
        public int GetRawX509VersionNumber() 
        {
            IntPtr out_version_no_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetRawX509VersionNumber(m_impl, ref out_version_no_ptr));
            GC.KeepAlive(this);
            // Example: a version 3 certificate yields 2, and a version 1 certificate yields 0.
            return Convert.ToInt32(out_version_no_ptr);
        }

        /// <summary>
        /// Gets the string representation of the certificate. It follows the format 
        /// given in RFC 1778
        /// </summary>
        /// <returns>the certificate</returns>
        public new String ToString() 
        {
            // This hides object.ToString rather than overriding it, so a call through an object
            // reference or string interpolation gets the default type name, not the certificate
            // text.
            UString out_cert_str = new UString();
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateToString(m_impl, ref out_cert_str.mp_impl));
            GC.KeepAlive(this);
            return out_cert_str.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        /// 
        /// Gets the fingerprint (hash) of this certificate. This is usually represented as 
        /// a string of hex-encoded bytes in material related to x509 certificates
        /// 
        ///</summary>
        ///<param name="in_digest_algorithm">the digest algorithm to use</param>
        ///<returns>the fingerprint</returns>
        public string GetFingerprint(DigestAlgorithm.Type in_digest_algorithm) 
        {
            UString out_fingerprint = new UString();
            // The enum value is passed as a pointer-sized integer by reference.
            IntPtr in_digest_algorithm_ = (IntPtr)in_digest_algorithm;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetFingerprint(m_impl, ref in_digest_algorithm_, ref out_fingerprint.mp_impl));
            GC.KeepAlive(this);
            return out_fingerprint.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        /// Gets the certificate serial number (as an unsigned byte array).
        /// </summary>
        /// <returns>the certificate serial</returns>
        public byte[] GetSerialNumber() 
        {
            IntPtr out_serial_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetSerialNumber(m_impl, ref out_serial_ptr));
            IntPtr out_serial_size = IntPtr.Zero;
            // The vector size sets the array length, so an empty serial gives an empty array.
            PDFNetPINVOKE.TRN_VectorGetSize(out_serial_ptr, ref out_serial_size);
            byte[] out_serial = new byte[(int)out_serial_size];
            for(int i = 0; i < (int)out_serial_size; i++) 
            {
                IntPtr itr = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_serial_ptr, i, ref itr);
                // Each vector entry is a pointer to one byte, read through Marshal.ReadByte.
                out_serial[i] = Marshal.ReadByte(itr);
            }
            // Frees only the vector container; its entries are not destroyed with it.
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_serial_ptr);
            GC.KeepAlive(this);
            return out_serial;
        }

        /// <summary>
        /// Gets the set of extensions to a certificate.
        /// </summary>
        /// <returns>the extensions</returns>
        public X509Extension[] GetExtensions() 
        {
            IntPtr out_exts_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetExtensions(m_impl, ref out_exts_ptr));
            IntPtr out_exts_size = IntPtr.Zero;
            PDFNetPINVOKE.TRN_VectorGetSize(out_exts_ptr, ref out_exts_size);
            X509Extension[] out_exts = new X509Extension[(int)out_exts_size];
            for(int i = 0; i < (int)out_exts_size; i++) 
            {
                IntPtr out_ext_ptr = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_exts_ptr, i, ref out_ext_ptr);
                // Each extension wrapper takes ownership of its element handle, and the caller
                // should dispose each one.
                out_exts[i] = new X509Extension(out_ext_ptr);
            }
            // KeepContents frees only the container, which is what keeps the element handles valid
            // for the X509Extension wrappers.
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_exts_ptr);
            GC.KeepAlive(this);
            return out_exts;
        }

        /// <summary>
        /// Gets the encoded byte buffer representing this certificate.
        /// </summary>
        /// <returns>the data</returns>
        public byte[] GetData()
        {
            IntPtr out_b_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509CertificateGetData(m_impl, ref out_b_ptr));
            IntPtr out_b_size = IntPtr.Zero;
            PDFNetPINVOKE.TRN_VectorGetSize(out_b_ptr, ref out_b_size);
            // Same copy pattern as GetSerialNumber: one native call per byte, so the cost grows
            // with the encoded size.
            byte[] out_b = new byte[(int)out_b_size];
            for (int i = 0; i < (int)out_b_size; i++)
            {
                IntPtr itr = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_b_ptr, i, ref itr);
                out_b[i] = Marshal.ReadByte(itr);
            }
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_b_ptr);
            GC.KeepAlive(this);
            return out_b;
        }
    }
}
