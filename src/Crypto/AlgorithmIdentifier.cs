using System;
using pdftron.Common;
using pdftron.Filters;
using pdftronprivate.trn;

namespace pdftron.Crypto 
{
    /// <summary>
    /// The encryption schemes used by signature handlers are identified by an object
    /// identifier (OID). Some schemes, however, also require additional parameters to
    /// give the scheme context. Therefore an algorithm identifier contains an OID and
    /// additional parameters.
    /// </summary>
    public class AlgorithmIdentifier : IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Owned native handle; zero means none.
        /// </summary>
        internal IntPtr m_impl = IntPtr.Zero;
        #endregion
        /// <summary>
        /// Takes over the handle; Destroy releases it, so it must not be shared with another
        /// wrapper.
        /// </summary>
        public AlgorithmIdentifier(IntPtr impl_ptr)
        {
            m_impl = impl_ptr;
        }

        /// <summary>
        /// Same as the IntPtr constructor: the new wrapper owns imp.
        /// </summary>
        public static AlgorithmIdentifier CreateInternal(IntPtr imp)
        {
            return new AlgorithmIdentifier(imp);
        }

        /// <summary>
        /// Returns the handle without giving up ownership. It stays valid only while this wrapper
        /// is alive and not destroyed.
        /// </summary>
        internal IntPtr GetHandleInternal() { return m_impl; }

        ~AlgorithmIdentifier()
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
                // Cleared before the release, so a throwing destroy is not repeated by the
                // finalizer.
                IntPtr temp = m_impl; m_impl = IntPtr.Zero;
                PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierDestroy(temp));
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// 
        /// Construct AlgorithmIdentifier using the local enumeration of predefined object identifiers.
        /// The input to this constructor should take an enumerated enumerates from the ObjectIdentifier predefined enum.
        /// 
        /// </summary>
        ///<param name="oid">the object identifier</param>
        public AlgorithmIdentifier(ObjectIdentifier.Predefined oid) 
        {
            // Predefined is passed as its int position, so this depends on the member order of
            // ObjectIdentifier.Predefined.
            PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierCreateFromPredefined((int)oid, ref m_impl));
        }

        /// <summary>
        /// 
        /// Construct an AlgorithmIdentifier from an object identifier
        /// 
        /// </summary>
        /// <param name="oid">the object idenitifer</param>
        public AlgorithmIdentifier(ObjectIdentifier oid) 
        {
            // Only the handle of oid is passed; a null oid throws NullReferenceException.
            PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierCreateFromObjectIdentifier(oid.m_impl, ref m_impl));
        }

        /// <summary>
        /// 
        /// Construct an AlgorithmIdentifier from a digest algorithm type
        /// 
        /// </summary>
        /// <param name="digest_algorithm_type">digest algorithm type</param>
        public AlgorithmIdentifier(DigestAlgorithm.Type digest_algorithm_type) 
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierCreateFromDigestAlgorithm(digest_algorithm_type, ref m_impl));
        }

        /// <summary>
        /// 
        /// Construct AlgorithmIdentifier using the local enumeration of predefined object identifiers.
        /// The input to this constructor should take an enumerated enumerates from the ObjectIdentifier predefined enum.
        /// 
        /// </summary>
        ///<param name="oid">the object identifier</param>
        ///<param name="parameters">algorithm parameters</param>
        public AlgorithmIdentifier(ObjectIdentifier.Predefined oid, AlgorithmParams parameters) 
        {
            // A null parameters throws NullReferenceException. An AlgorithmParams made with the
            // parameterless constructor passes a zero handle.
            PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierCreateFromPredefinedAndParams((int)oid, parameters.m_impl, ref m_impl));
        }

        /// <summary>
        /// 
        /// Construct an AlgorithmIdentifier from an object identifier
        /// 
        /// </summary>
        ///<param name="oid">the object identifier</param>
        ///<param name="parameters">algorithm parameters</param>
        public AlgorithmIdentifier(ObjectIdentifier oid, AlgorithmParams parameters) 
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierCreateFromObjectIdentifierAndParams(oid.m_impl, parameters.m_impl, ref m_impl));
        }

        /// <summary>
        /// 
        /// Construct an AlgorithmIdentifier from a digest algorithm type
        /// 
        /// </summary>
        ///<param name="digest_algorithm_type">digest algorithm type</param>
        ///<param name="parameters">algorithm parameters</param>
        public AlgorithmIdentifier(DigestAlgorithm.Type digest_algorithm_type, AlgorithmParams parameters) 
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmIdentifierCreateFromDigestAlgorithmAndParams(digest_algorithm_type, parameters.m_impl, ref m_impl));
        }
    }

    /// <summary>
    /// Base wrapper for algorithm parameters; RSASSAPSSParams supplies the native handle.
    /// </summary>
    public class AlgorithmParams : IDisposable
    {
        #region Instance variables
        /// <summary>
        /// This is zero for an instance made with the public parameterless constructor, which then
        /// owns nothing and whose Destroy does nothing.
        /// </summary>
        internal IntPtr m_impl = IntPtr.Zero;
        #endregion
        internal AlgorithmParams(IntPtr impl_ptr)
        {
            // Ownership of impl_ptr passes to this wrapper.
            m_impl = impl_ptr;
        }
        public static AlgorithmParams CreateInternal(IntPtr imp)
        {
            return new AlgorithmParams(imp);
        }
        /// <summary>
        /// Returns the handle without transferring ownership.
        /// </summary>
        internal IntPtr GetHandleInternal() { return m_impl; }

        ~AlgorithmParams()
        {
            Dispose(false);
        }

        /// <summary>
        /// 
        /// Defining constructor/cleanup procedures
        /// 
        /// </summary>
        public AlgorithmParams()
        {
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
                // Handles created by RSASSAPSSParams are also released here, through the base
                // destroy call.
                PDFNetException.REX(PDFNetPINVOKE.TRN_AlgorithmParamsDestroy(temp));
            }
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// 
    /// RSASSA-PSS algorithm parameters according to PKCS1 v2.1
    /// 
    /// </summary>
    public class RSASSAPSSParams : AlgorithmParams
    {
        public RSASSAPSSParams() 
            : base()
        {
            // The base constructor leaves m_impl zero; this call fills it with a new native
            // parameter set.
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsCreate(ref m_impl));
        }


        /// <summary>
        /// <para>Construct an RSASSAPSSParams instance from a digest algorithm, mask generation algorithm
        /// and a salt length.
        /// </para>
        /// </summary>
        ///<param name="digest_algorithm_id">
        ///<para>a digest algorithm algorithm id.
        ///</para>
        ///</param>
        ///<param name="salt_length">the length of the salt</param>
        public RSASSAPSSParams(AlgorithmIdentifier digest_algorithm_id, UInt32 salt_length) 
        {
            // The base parameterless constructor also runs first here. A null digest_algorithm_id
            // throws NullReferenceException.
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsCreateFromAlgoIdAndSaltLen(digest_algorithm_id.m_impl, salt_length, ref m_impl));
        }

        /// <summary>
        ///<para> Get the digest algorithm.
        ///</para>
        /// </summary>
        /// <returns>the digest algorithm</returns>
        public AlgorithmIdentifier GetDigestAlgorithm() 
        {
            IntPtr out_ai_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsGetDigestAlgorithm(m_impl, ref out_ai_ptr));
            GC.KeepAlive(this);
            // Returns a new wrapper that owns its own handle; the caller disposes it.
            return new AlgorithmIdentifier(out_ai_ptr);
        }

        /// <summary>
        ///<para> Get the mask generation algorithm.
        ///</para>
        /// </summary>
        /// <returns>the mask algorithm</returns>
        public AlgorithmIdentifier GetMaskGenAlgorithm() 
        {
            IntPtr out_ai_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsGetMaskGenAlgorithm(m_impl, ref out_ai_ptr));
            GC.KeepAlive(this);
            // Same ownership as GetDigestAlgorithm: the caller disposes the returned wrapper.
            return new AlgorithmIdentifier(out_ai_ptr);
        }

        /// <summary>
        /// 
        /// Get the salt length.
        /// 
        /// </summary>
        /// <returns>the salt length</returns>
        public UInt32 GetSaltLength() 
        {
            UInt32 out_salt_len = 0;
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsGetSaltLength(m_impl, ref out_salt_len));
            GC.KeepAlive(this);
            return out_salt_len;
        }

        /// <summary>
        /// 
        /// Get the trailer field.
        /// 
        /// </summary>
        /// <returns>the trailer field</returns>
        public UInt32 GetTrailerField() 
        {
            UInt32 out_trailer_field = 0;
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsGetTrailerField(m_impl, ref out_trailer_field));
            GC.KeepAlive(this);
            return out_trailer_field;
        }

        ///<param name="value">value</param>
        public void SetDigestAlgorithm(AlgorithmIdentifier value) 
        {
            // Only the handle of value is passed. value stays with the caller's wrapper, which
            // still releases it when disposed.
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsSetDigestAlgorithm(m_impl, value.m_impl));
            GC.KeepAlive(this);
        }

        ///<param name="value">value</param>
        public void SetMaskGenAlgorithm(AlgorithmIdentifier value) 
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsSetMaskGenAlgorithm(m_impl, value.m_impl));
            GC.KeepAlive(this);
        }


        ///<param name="value">value</param>
        public void SetSaltLength(UInt32 value) 
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsSetSaltLength(m_impl, value));
            GC.KeepAlive(this);
        }

        ///<param name="value">value</param>
        public void SetTrailerField(UInt32 value) 
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_RSASSAPSSParamsSetTrailerField(m_impl, value));
            GC.KeepAlive(this);
        }
    }
}
