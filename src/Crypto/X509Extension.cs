using System;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftronprivate.trn;

namespace pdftron.Crypto {
    /// <summary>
    /// Class representing an extension at the end of an X.509 certificate. It encapsulates the
    /// object identifier (OID) that uniquely defines it.
    /// </summary>
    public class X509Extension : IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Owned native extension handle; zero means it has been released.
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
        public X509Extension(IntPtr impl_ptr)
        {
            // Takes ownership, as GetExtensions does for each element; disposing this wrapper
            // releases that element.
            m_impl = impl_ptr;
        }

        ~X509Extension()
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
                PDFNetException.REX(PDFNetPINVOKE.TRN_X509ExtensionDestroy(temp));
            }
            GC.KeepAlive(this);
        }
        #endregion

        /// <summary>
        /// <para>Returns the priority of the extension. If critical, the extension must be processed before the
        /// certificate is evaluated as valid, otherwise the certificate must be rejected.
        /// </para>
        /// </summary>
        /// <returns>the priority</returns>
        public bool IsCritical() 
        {
            bool out_c = false;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509ExtensionIsCritical(m_impl, ref out_c));
            GC.KeepAlive(this);
            // True means a verifier that does not recognize this extension must reject the
            // certificate.
            return out_c;
        }

        /// <summary>
        /// 
        /// Gets the object identifier uniquely defining this extension.
        /// 
        /// </summary>
        /// <returns>the object identifier</returns>
        public ObjectIdentifier GetObjectIdentifier() 
        {
            IntPtr out_oid = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509ExtensionGetObjectIdentifier(m_impl, ref out_oid));
            GC.KeepAlive(this);
            // The caller owns the returned OID wrapper and should dispose it.
            return new ObjectIdentifier(out_oid);
        }

        /// <summary>
        ///<para> Returns a user readable string representation of the extension.
        ///</para>
        /// </summary>
        /// <returns>a string representation</returns>
        public new String ToString() 
        {
            // ToString is hidden with new, so only a call typed as X509Extension reaches the
            // native text; an object reference gets the default type name.
            UString out_str = new UString();
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509ExtensionToString(m_impl, ref out_str.mp_impl));
            GC.KeepAlive(this);
            return out_str.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        ///<para> Gets the native encoded byte buffer of the extension.
        ///</para>
        /// </summary>
        /// <returns>the byte buffer</returns>
        public byte[] GetData()
        {
            IntPtr out_b_ptr = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X509ExtensionGetData(m_impl, ref out_b_ptr));
            IntPtr out_b_size = IntPtr.Zero;
            PDFNetPINVOKE.TRN_VectorGetSize(out_b_ptr, ref out_b_size);
            // A zero-size vector gives an empty array.
            byte[] out_b = new byte[(int)out_b_size];
            for (int i = 0; i < (int)out_b_size; i++)
            {
                IntPtr itr = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_b_ptr, i, ref itr);
                out_b[i] = (byte)itr;
            }
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_b_ptr);
            GC.KeepAlive(this);
            return out_b;
        }
    }
}
