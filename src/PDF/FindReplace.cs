using System;
using pdftron.Common;
using pdftronprivate.sdf;

namespace pdftron.PDF
{
    /// <summary>
    /// Options for Finding and Replacing Text
    /// </summary>
    public class FindReplaceOptions : OptionsBase
    {
        /// <summary>
        /// Enum members are stored as numbers under their option key. Every enum in this class
        /// starts at 1, so 0 is not a member.
        /// </summary>
        public enum MatchType
        {
            /// <summary>
            /// Finds and replaces exact text
            /// </summary>
            e_exact = 1,

            /// <summary>
            /// Finds and replaces text using '*' and '?'
            /// as wildcards
            /// </summary>
            e_wildcards = 2,

            /// <summary>
            /// Finds and replaces text using a regular expression
            /// pattern
            /// </summary>
            e_regex = 3,
        };

        /// <summary>
        /// GetReflowMode defaults to e_para, the last member, not the first as the other enum
        /// getters do.
        /// </summary>
        public enum ReflowType
        {
            // find one text fragment, replace with one text
            e_text = 1,

            // find one text fragment, replace with multiple lines of text
            e_line = 2,

            // find one or more text fragments, replace with one or more paragraphs of text.
            e_para = 3,
        };

        public enum HorizAlignment
        {
            /// <summary>
            /// Left-aligns the replaced text
            /// </summary>
            e_left = 1,

            /// <summary>
            /// Center-aligns the replaced text
            /// </summary>
            e_center = 2,

            /// <summary>
            /// Right-aligns the replaced text
            /// </summary>
            e_right = 3,

            /// <summary>
            /// Full-justifies the replaced text to the left
            /// and right margins of the paragraph rectangle
            /// </summary>
            e_full = 4
    };

        public FindReplaceOptions()
            : base()
        { }

        /// <summary>
        /// Getters fall back to a fixed default when the key is absent or null: e_left, batch size
        /// 20, MatchCase false, e_exact, empty pages, e_para and WholeWords false.
        /// </summary>
        public HorizAlignment GetAlignment()
        {
            SDF.Obj val = this.mDict.FindObj("Alignment");
            if (val != null && !val.IsNull())
            {
                return (HorizAlignment)val.GetNumber();
            }
            return HorizAlignment.e_left;
        }
        public FindReplaceOptions SetAlignment(HorizAlignment value)
        {
            PutNumber("Alignment", (int)value);
            return this;
        }

        public int GetBatchSize()
        {
            SDF.Obj val = this.mDict.FindObj("BatchSize");
            if (val != null && !val.IsNull())
            {
                // The number is stored as a double and truncated toward zero here.
                return (int)val.GetNumber();
            }
            return 20;
        }
        public FindReplaceOptions SetBatchSize(int value)
        {
            PutNumber("BatchSize", value);
            return this;
        }

        public bool GetMatchCase()
        {
            SDF.Obj val = this.mDict.FindObj("MatchCase");
             if (val != null && !val.IsNull())
            {
                return val.GetBool();
            }
            return false;
        }
        public FindReplaceOptions SetMatchCase(bool value)
        {
            PutBool("MatchCase", value);
            return this;
        }

        public MatchType GetMatchMode()
        {
            SDF.Obj val = this.mDict.FindObj("MatchMode");
            if (val != null && !val.IsNull())
            {
                return (MatchType)val.GetNumber();
            }
            return MatchType.e_exact;
        }
        public FindReplaceOptions SetMatchMode(MatchType value)
        {
            PutNumber("MatchMode", (int)value);
            return this;
        }

        public string GetPages()
        {
            SDF.Obj val = this.mDict.FindObj("Pages");
            if (val != null && !val.IsNull())
            {
                return val.GetAsPDFText();
            }
            return "";
        }
        public FindReplaceOptions SetPages(string value)
        {
            PutText("Pages", value);
            return this;
        }

        public ReflowType GetReflowMode()
        {
            SDF.Obj val = this.mDict.FindObj("ReflowMode");
            if (val != null && !val.IsNull())
            {
                return (ReflowType)val.GetNumber();
            }
            return ReflowType.e_para;
        }
        public FindReplaceOptions SetReflowMode(ReflowType value)
        {
            PutNumber("ReflowMode", (int)value);
            return this;
        }

        public bool GetWholeWords()
        {
            SDF.Obj val = this.mDict.FindObj("WholeWords");
            if (val != null && !val.IsNull())
            {
                return val.GetBool();
            }
            return false;
        }
        public FindReplaceOptions SetWholeWords(bool value)
        {
            PutBool("WholeWords", value);
            return this;
        }
    }

    /// <summary>
    /// Main API for the FindReplace APIs.
    /// </summary>
    public static class FindReplace
    {
        /// <summary>
        /// Replaces all occurrences of a given text string with another text string.
        /// </summary>
        /// <param name="input">the document to modify</param>
        /// <param name="from">the original string</param>
        /// <param name="to">the replacement string</param>
        /// <param name="options">options to control the find and replace operation</param> 
        public static void FindReplaceText(PDFDoc input, string from, string to, FindReplaceOptions options)
        {
            // A null options object is sent as IntPtr.Zero. The three-argument overload relies on
            // this.
            IntPtr i_options = options != null ? options.GetInternalObj().mp_obj : IntPtr.Zero; 
            // Both strings are converted to native strings. Their handles are what the native call
            // receives.
            pdftronprivate.trn.UString in_from = pdftronprivate.trn.UString.ConvertToUString(from);
            pdftronprivate.trn.UString in_to = pdftronprivate.trn.UString.ConvertToUString(to);
            PDFNetException.REX(PDFNetPINVOKE.TRN_FindReplaceFindReplaceTextWithOptsObj((input).mp_doc, in_from.mp_impl, in_to.mp_impl, i_options));
            // Keeps the document, both converted strings and the options reachable until the
            // native call returns.
            GC.KeepAlive(input);
            GC.KeepAlive(in_from);
            GC.KeepAlive(in_to);
            GC.KeepAlive(options);
        }

        /// <summary>
        /// Replaces all occurrences of a given text string with another text string.
        /// </summary>
        /// <param name="input">the document to modify</param>
        /// <param name="from">the original string</param>
        /// <param name="to">the replacement string</param>
        public static void FindReplaceText(PDFDoc input, string from, string to)
        {
            // Passing null sends IntPtr.Zero as the options handle.
            FindReplaceText(input, from, to, null);
        }
    }
}
