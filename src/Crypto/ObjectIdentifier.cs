using System;
using System.Runtime.InteropServices;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftronprivate.trn;

namespace pdftron.Crypto
{
    /// <summary>
    /// Object identifiers (OIDs) are used extensively within X.509 certificates 
    /// and PKCS7 public key crypto system. An object identifer is a sequence of 
    /// integers arranged in a hierarchical name space.
    /// 
    /// Examples include "1.2.840.113549.1.1.5" for SHA1
    /// 
    /// </summary>
    public class ObjectIdentifier : IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Owned native OID handle; zero after Destroy or if creation never set it.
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
        public ObjectIdentifier(IntPtr impl_ptr)
        {
            // Takes over the handle; wrappers returned by GetAttributeTypeOID and
            // GetObjectIdentifier are built this way.
            m_impl = impl_ptr;
        }

        ~ObjectIdentifier()
        {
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
                IntPtr temp = m_impl; m_impl = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_ObjectIdentifierDestroy(temp));
            }
            GC.KeepAlive(this);
        }
        #endregion

        /// <summary>
        /// 
        /// Locally defined enumeration of useful object identifiers
        /// 
        /// </summary>
        public enum Predefined
        {
            /// <summary>
            /// 
            /// "2.5.4.3"
            /// 
            /// </summary>
            e_common_name,
            /// <summary>
            /// 
            /// "2.5.4.4"
            /// 
            /// </summary>
            e_surname,
            /// <summary>
            /// 
            /// "2.5.4.6"
            /// 
            /// </summary>
            e_country_name,
            /// <summary>
            /// 
            /// "2.5.4.7"
            /// 
            /// </summary>
            e_locality_name,
            /// <summary>
            /// 
            /// "2.5.4.8"
            /// 
            /// </summary>
            e_state_or_province_name,
            /// <summary>
            /// 
            /// "2.5.4.9"
            /// 
            /// </summary>
            e_street_address,
            /// <summary>
            /// 
            /// "2.5.4.10"
            /// 
            /// </summary>
            e_organization_name, 
            /// <summary>
            /// 
            /// 2.5.4.11
            /// 
            /// </summary>
            e_organizational_unit_name,
            /// <summary>
            /// 
            /// SHA1 digest
            /// 
            /// </summary>
            e_SHA1,
            /// <summary>
            /// 
            /// SHA256 digest
            /// 
            /// </summary>
            e_SHA256,
            /// <summary>
            /// 
            /// SHA384 digest
            /// 
            /// </summary>
            e_SHA384,
            /// <summary>
            /// 
            /// SHA512 digest
            /// 
            /// </summary>
            e_SHA512,
            /// <summary>
            /// 
            /// RIPEMD160 digest
            /// 
            /// </summary>
	        e_RIPEMD160, 
            /// <summary>
            /// 
            /// RSA encryption scheme
            /// 
            /// </summary>
		    e_RSA_encryption_PKCS1,
            /// <summary>
            /// 
            /// RSASSA PSS encryption scheme
            /// 
            /// </summary>
            e_RSASSA_PSS,
            /// <summary>
            /// 
            /// Mask generation identifier for RSASSA PSS
            /// 
            /// </summary>
            e_MGF1
        }

        /// <summary>
        /// 
        /// Gets the raw value of the object identifier. This is just a vector of non-negative integers.
        /// 
        /// </summary>
        /// <returns>the value</returns>
        public UInt32[] GetRawValue()
        {
            IntPtr out_oid_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjectIdentifierGetRawValue(m_impl, ref out_oid_ptr));
            IntPtr out_oid_size = IntPtr.Zero;
            PDFNetPINVOKE.TRN_VectorGetSize(out_oid_ptr, ref out_oid_size);
            // An empty raw value gives an empty array.
            UInt32[] out_oid = new UInt32[(int)out_oid_size];
            for(int i = 0; i < (int)out_oid_size; i++) 
            {
                IntPtr itr = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_oid_ptr, i, ref itr);
                out_oid[i] = (UInt32)itr;
            }
            // Frees only the vector container.
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_oid_ptr);
            GC.KeepAlive(this);
            return out_oid;
        }

        /// <summary>
        /// <para>Construct an Object Identifier using the local enumeration of
        /// supported OIDs. The arguments to this constructor should come from the local 
        /// enumeration
        /// </para>
        /// </summary>
        /// <param name="in_oid_enum">the enumerated identifier</param>
        public ObjectIdentifier(ObjectIdentifier.Predefined in_oid_enum) 
        {
            // The enum is passed as its int position, so members must keep their order: inserting
            // or reordering one makes the native side build a different OID. e_common_name is 0
            // and e_MGF1 is 15.
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjectIdentifierCreateFromPredefined((int)in_oid_enum, ref m_impl));
        }

        /// <summary>
        /// 
        /// Construct an Object Identifier using an array of unsigned integers.
        /// Only the lower 31 bits of the unsined integers considered to avoid negative numbers.
        /// 
        /// </summary>
        /// <param name="in_arr">integer array</param>
        public ObjectIdentifier(Int32[] in_arr) 
        {
            IntPtr in_arr_ = Marshal.AllocHGlobal(Marshal.SizeOf<int>(in_arr[0]) * in_arr.Length);
            try
            {
                // The values are copied to unmanaged memory, so the managed array does not need to
                // be pinned during the native call.
                Marshal.Copy(in_arr, 0, in_arr_, in_arr.Length);
                PDFNetException.REX(PDFNetPINVOKE.TRN_ObjectIdentifierCreateFromIntArray(in_arr_, in_arr.Length, ref m_impl));
            }
            finally
            {
                // Released in finally so a failing create does not leak the copy.
                Marshal.FreeHGlobal(in_arr_);
            }
        }

        /// <summary>
        /// 
        /// Construct an OID from a digest algorithm
        /// 
        /// </summary>
        /// <param name="in_digest_algorithm_type">the digest algorithm type OID</param>
        public ObjectIdentifier(DigestAlgorithm.Type in_digest_algorithm_type) 
        {
            // A failure throws from the constructor through REX.
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjectIdentifierCreateFromDigestAlgorithm(in_digest_algorithm_type, ref m_impl));
        }
    }
}
