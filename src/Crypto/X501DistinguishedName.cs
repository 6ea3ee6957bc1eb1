using System;
using pdftron.Common;
using pdftron.FDF;
using pdftron.PDF;
using pdftronprivate.trn;

namespace pdftron.Crypto 
{
    /// <summary>
    /// X.501 distinguished name (DN) represents a sequence of relative distinguish names
    /// </summary>
    public class X501DistinguishedName : IDisposable
    {
        #region Instance variables
        /// <summary>
        /// Owned native DN handle; zero after Destroy, which then does nothing more.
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
        public X501DistinguishedName(IntPtr impl_ptr)
        {
            // Takes over the handle, for example the one GetIssuerField returns; disposing or
            // finalizing this wrapper releases it.
            m_impl = impl_ptr;
        }

        ~X501DistinguishedName()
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
                PDFNetException.REX(PDFNetPINVOKE.TRN_X501DistinguishedNameDestroy(temp));
            }
            GC.KeepAlive(this);
        }
        #endregion

        /// <summary>
        /// Tests if this DN has an attribute with the given oid
        /// </summary>
        /// <param name="in_oid">the oid</param>
        /// <returns>true if it has one, false otherwise</returns>
        public bool HasAttribute(ObjectIdentifier in_oid) 
        {
            bool out_is_found = false;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X501DistinguishedNameHasAttribute(m_impl, in_oid.m_impl, ref out_is_found));
            // in_oid is used only through its raw handle, so it is kept alive to stop its
            // finalizer releasing the OID during the native call. A null in_oid throws
            // NullReferenceException before the call.
            GC.KeepAlive(in_oid);
            GC.KeepAlive(this);
            return out_is_found;
        }

        /// <summary>
        /// Gets the string value(s) for a given attribute type (by OID). For some oids, there can be more than one value so this converts
        /// all string values to Strings and returns them as an array.
        /// If there are no values for the given oid, then an empty array is returned.
        /// </summary>
        /// <param name="in_oid">the oid</param>
        /// <returns>the string values</returns>
        public string[] GetStringValuesForAttribute(ObjectIdentifier in_oid) 
        {
            IntPtr out_string_vec = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X501DistinguishedNameGetStringValuesForAttribute(m_impl, in_oid.m_impl, ref out_string_vec));
            IntPtr size_ptr = IntPtr.Zero;
            PDFNetPINVOKE.TRN_VectorGetSize(out_string_vec, ref size_ptr);
            // An oid with no values gives size 0 and an empty array.
            int size = size_ptr.ToInt32();
            string[] ret = new string[size];
            for(int i = 0; i < size; i++)
            {
                IntPtr element = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_string_vec, new IntPtr(i), ref element);
                UString managed_str = new UString(element);
                // Each element becomes a UString that is destroyed after conversion; the vector is
                // then released without its contents, which were already destroyed here.
                ret[i] = managed_str.ConvToManagedStrAndDestroy();
            }
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_string_vec);
            GC.KeepAlive(in_oid);
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// 
        /// Gets all the attribute types and values that make up this DN.
        /// 
        /// </summary>
        /// <returns>array of X501 type and values</returns>
        public X501AttributeTypeAndValue[] GetAllAttributesAndValues() 
        {
            IntPtr out_atv_vec = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_X501DistinguishedNameGetAllAttributesAndValues(m_impl, ref out_atv_vec));
            IntPtr out_atv_vec_size = IntPtr.Zero;
            PDFNetPINVOKE.TRN_VectorGetSize(out_atv_vec, ref out_atv_vec_size);
            X501AttributeTypeAndValue[] out_atv_vec_ret = new X501AttributeTypeAndValue[(int)out_atv_vec_size];
            for(int i = 0; i < (int)out_atv_vec_size; i++) 
            {
                IntPtr out_atv_ptr = IntPtr.Zero;
                PDFNetPINVOKE.TRN_VectorGetAt(out_atv_vec, i, ref out_atv_ptr);
                // Each returned attribute wrapper owns its element handle; KeepContents below
                // leaves those handles alive.
                out_atv_vec_ret[i] = new X501AttributeTypeAndValue(out_atv_ptr);
            }
            PDFNetPINVOKE.TRN_VectorDestroyKeepContents(out_atv_vec);
            GC.KeepAlive(this);
            return out_atv_vec_ret;
        }
    }
}
