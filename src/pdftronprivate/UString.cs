/*
 * Bridges managed strings and native string handles, and declares by-value handle structs for the
 * native calls. ConvertToUString copies a managed string into a new native string.
 * ConvToManagedStrAndDestroy copies a native string back and frees it. The finalizer frees any
 * native string still held.
 */
using System;
using System.Runtime.InteropServices;
using pdftron;
using pdftron.Common;

namespace pdftronprivate.trn
{
    /// <summary>
    /// A native UTF-16 string, as the native calls take and return it.
    /// </summary>
    public class UString
    {
        internal IntPtr mp_impl = IntPtr.Zero;

        public UString()
        {
        }

        public UString(IntPtr impl)
        {
            mp_impl = impl;
        }

        ~UString()
        {
            if (mp_impl != IntPtr.Zero)
            {
                PDFNetPINVOKE.TRN_UStringDestroy(mp_impl);
            }
        }

        public static UString ConvertToUString(string str)
        {
            // A null input becomes an empty string, so the native call always receives a valid
            // string with length 0 or more.
            string value = str ?? "";
            UString ret = new UString();
            // The length is in UTF-16 code units: "é" counts 1, and a character outside the Basic
            // Multilingual Plane counts 2.
            PDFNetException.REX(PDFNetPINVOKE.TRN_UStringCreateFromUnicode(value, value.Length, ref ret.mp_impl));
            return ret;
        }

        public string ConvToManagedStrAndDestroy()
        {
            IntPtr buffer = IntPtr.Zero;
            int length = 0;
            PDFNetException.REX(PDFNetPINVOKE.TRN_UStringGetBuffer(mp_impl, ref buffer, ref length));
            // An empty buffer is returned as "" without reading through the buffer pointer.
            string ret = length == 0 ? "" : Marshal.PtrToStringUni(buffer, length);
            IntPtr tmp = mp_impl;
            // Clearing mp_impl first keeps the finalizer from freeing the same native string a
            // second time.
            mp_impl = IntPtr.Zero;
            PDFNetPINVOKE.TRN_UStringDestroy(tmp);
            return ret;
        }
    }

    public class BasicTypes
    {
        /// <summary>
        /// Sequential layout keeps the fields in native order: the data pointer first, then its
        /// pointer-sized length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct TRN_SignatureData
        {
            public IntPtr data;
            public UIntPtr length;
        }
    }
}

namespace pdftronprivate.nortezo
{
    /// <summary>
    /// An options dictionary's handle, passed by value to the native calls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct NORTEZO_OptionBase
    {
        /// <summary>
        /// The single pointer field gives the struct the size of an IntPtr, so passing it by value
        /// passes just the dictionary handle.
        /// </summary>
        public IntPtr mp_obj;

        public NORTEZO_OptionBase(IntPtr obj)
        {
            mp_obj = obj;
        }
    }
}

namespace pdftronprivate.sdf
{
}

namespace pdftron
{
    /// <summary>
    /// An options dictionary's handle, passed by value to the native calls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TRN_OptionBase
    {
        public IntPtr mp_obj;

        public TRN_OptionBase(IntPtr obj)
        {
            mp_obj = obj;
        }
    }
}

namespace pdftron.FDF
{
}
