using System;
using System.Collections.Generic;
using pdftron.Common;
using pdftron.SDF;
using pdftronprivate.trn;

namespace pdftron.PDF
{
    /// <summary>
    /// The base of the option classes: the values live in a native dictionary, which the native
    /// jobs read.
    /// </summary>
    public class OptionsBase
    {
        protected Obj mDict;

        public OptionsBase()
        {
            IntPtr dict = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjCreateDict(ref dict));
            mDict = new Obj(dict);
        }

        /// <summary>
        /// Builds the options from a JSON object; malformed JSON throws.
        /// </summary>
        public OptionsBase(string json)
        {
            UString json_ustring = UString.ConvertToUString(json);
            IntPtr dict = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjCreateFromJson(json_ustring.mp_impl, ref dict));
            GC.KeepAlive(json_ustring);
            mDict = new Obj(dict);
        }

        ~OptionsBase()
        {
            if (mDict != null && mDict.mp_obj != IntPtr.Zero)
            {
                PDFNetPINVOKE.TRN_ObjDestroy(mDict.mp_obj);
            }
        }

        public Obj GetInternalObj()
        {
            return mDict;
        }

        protected void PutNumber(string key, double value)
        {
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjPutNumber(mDict.mp_obj, key, value));
            GC.KeepAlive(this);
        }

        protected void PutBool(string key, bool value)
        {
            mDict.PutBool(key, value);
        }

        protected void PutText(string key, string value)
        {
            UString value_ustring = UString.ConvertToUString(value);
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjPutText(mDict.mp_obj, key, value_ustring.mp_impl));
            GC.KeepAlive(value_ustring);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Stores the rectangles as the element at index of the array under key, each as
        /// [x1, y1, x2, y2].
        /// </summary>
        protected void insertRectCollection(string key, RectCollection rects, int index)
        {
            double[] coords = rects.m_coords.ToArray();
            PDFNetException.REX(PDFNetPINVOKE.TRN_ObjPutRectsAt(mDict.mp_obj, key, index, coords, coords.Length));
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// A list of rectangles, such as the zones of a page.
    /// </summary>
    public class RectCollection
    {
        internal List<double> m_coords = new List<double>();

        public void AddRect(double x1, double y1, double x2, double y2)
        {
            m_coords.AddRange(new double[] { x1, y1, x2, y2 });
        }
    }

    public class ConversionOptions : OptionsBase
    {
    }

    public class DataExtractionOptions : OptionsBase
    {
    }
}
