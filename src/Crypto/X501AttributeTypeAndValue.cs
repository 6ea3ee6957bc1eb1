using System;
using System.Runtime;

using pdftronprivate.trn;
using pdftron.Common;

namespace pdftron.Crypto
{
    /// <summary>
    /// One attribute of a distinguished name: an OID for the type and its value as a string.
    /// </summary>
    public class X501AttributeTypeAndValue : IDisposable
    {
        #region Instance variables
        internal IntPtr m_impl = IntPtr.Zero;
        #endregion

        #region Construct/Copy/Destroy

        /// <summary>
        /// 
        /// Used only when implementing custom class readers. Would not normally be used by the client.
        /// 
        /// </summary>
        /// <param name="impl_ptr">a pointer to an implementation</param>
        public X501AttributeTypeAndValue(IntPtr impl_ptr)
        {
            // Takes over the handle, such as one element from GetAllAttributesAndValues; Destroy
            // releases it.
            m_impl = impl_ptr;
        }

        ~X501AttributeTypeAndValue()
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
                PDFNetException.REX(PDFNetPINVOKE.TRN_X501AttributeTypeAndValueDestroy(temp));
            }
            GC.KeepAlive(this);
        }
        #endregion

        public ObjectIdentifier GetAttributeTypeOID()
        {
            IntPtr out_oid = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X501AttributeTypeAndValueGetAttributeTypeOID(m_impl, ref out_oid));
            GC.KeepAlive(this);
            // The returned OID owns a separate native handle and should be disposed by the caller.
            return new ObjectIdentifier(out_oid);
        }

        public string GetStringValue()
        {
            UString out_str = new UString();
            PDFNetException.REX(PDFNetPINVOKE.TRN_X501AttributeTypeAndValueGetStringValue(m_impl, ref out_str.mp_impl));
            GC.KeepAlive(this);
            // Converts the native string to a managed one and destroys the native copy in one
            // step.
            return out_str.ConvToManagedStrAndDestroy();
        }
    }
}
