using System;
using pdftron.Common;
using pdftronprivate.trn;

namespace pdftron.SDF
{
    /// <summary>
    /// A value in a native dictionary: a number, bool, text, array, dictionary or null. The
    /// wrapper does not own the value; the dictionary that holds it does.
    /// </summary>
    public class Obj
    {
        internal IntPtr mp_obj = IntPtr.Zero;

        internal Obj(IntPtr impl)
        {
            mp_obj = impl;
        }

        /// <summary>
        /// Returns the value stored under key in this dictionary, or null when there is none.
        /// </summary>
        public Obj FindObj(string key)
        {
            IntPtr ret = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjFindObj(mp_obj, key, ref ret));
            GC.KeepAlive(this);
            return ret != IntPtr.Zero ? new Obj(ret) : null;
        }

        /// <summary>
        /// Returns true when this value is null.
        /// </summary>
        public bool IsNull()
        {
            bool ret = false;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjIsNull(mp_obj, ref ret));
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns this value as a number.
        /// </summary>
        public double GetNumber()
        {
            double ret = 0;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjGetNumber(mp_obj, ref ret));
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns this value as a bool.
        /// </summary>
        public bool GetBool()
        {
            bool ret = false;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjGetBool(mp_obj, ref ret));
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Returns this value as text.
        /// </summary>
        public string GetAsPDFText()
        {
            UString ret = new UString();
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjGetAsPDFText(mp_obj, ref ret.mp_impl));
            GC.KeepAlive(this);
            return ret.ConvToManagedStrAndDestroy();
        }

        /// <summary>
        /// Stores value under key in this dictionary, replacing any earlier value.
        /// </summary>
        public void PutBool(string key, bool value)
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjPutBool(mp_obj, key, value));
            GC.KeepAlive(this);
        }
    }
}
