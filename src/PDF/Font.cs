using System;
using pdftron.Common;
using pdftronprivate.trn;

namespace pdftron.PDF
{
    /// <summary>
    /// A font of a document.
    /// </summary>
    public class Font
    {
        internal IntPtr mp_font = IntPtr.Zero;
        internal PDFDoc m_doc;

        internal Font(IntPtr impl, PDFDoc doc)
        {
            mp_font = impl;
            m_doc = doc;
        }

        /// <summary>
        /// Loads the TrueType or OpenType font file at font_path into doc; a missing file throws.
        /// </summary>
        public static Font CreateCIDTrueTypeFont(PDFDoc doc, string font_path)
        {
            UString font_path_ustring = UString.ConvertToUString(font_path);
            IntPtr ret = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_FontCreateCIDTrueTypeFont(doc.mp_doc, font_path_ustring.mp_impl, ref ret));
            GC.KeepAlive(font_path_ustring);
            GC.KeepAlive(doc);
            return new Font(ret, doc);
        }

        /// <summary>
        /// Shapes text with this font into glyphs in visual order.
        /// </summary>
        public ShapedText GetShapedText(string text_to_shape)
        {
            UString text_ustring = UString.ConvertToUString(text_to_shape);
            IntPtr ret = IntPtr.Zero;
            PDFNetException.REX(PDFNetPINVOKE.TRN_FontGetShapedText(mp_font, text_ustring.mp_impl, ref ret));
            GC.KeepAlive(text_ustring);
            GC.KeepAlive(this);
            GC.KeepAlive(m_doc);
            return new ShapedText(ret);
        }
    }
}
