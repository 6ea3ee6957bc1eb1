/*
 * Tests PDFDoc opening and saving, find-and-replace, the sanitizer, XLIFF extraction and
 * application, and PDF/UA auto-conversion. Inputs are built with TestPdf; results are read back as
 * extracted text lines or as raw saved PDF text. FindReplaceInto makes a one-page PDF from lines,
 * replaces with or without options, saves, and returns the lines. RichPdf builds a page of visible
 * and invisible text with catalog, page and object entries the sanitizer should report.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using pdftron.Common;
using pdftron.Filters;
using pdftron.PDF;
using pdftron.PDF.PDFUA;
using Xunit;

namespace Wrapper.Tests
{
    public class PDFDocTests
    {
        static string[] FindReplaceInto(string[] lines, string from, string to, FindReplaceOptions options = null)
        {
            using var doc = new PDFDoc(TestPdf.Make(new[] { TestPdf.Lines(lines) }));
            // With no options the overload without them is called, so the default matching
            // applies.
            if (options == null) FindReplace.FindReplaceText(doc, from, to);
            else FindReplace.FindReplaceText(doc, from, to, options);
            string output = Path.GetTempFileName();
            doc.Save(output);
            return TestPdf.Text(output);
        }

        [Fact]
        public void OpenAndSaveKeepsPageTextAndBadFilesFail()
        {
            string output = Path.GetTempFileName();
            using (var doc = new PDFDoc(TestPdf.Make(new[] { TestPdf.Lines("Hello world"), TestPdf.Lines("Second page") })))
                doc.Save(output);
            Assert.Equal(new[] { "Hello world", "Second page" }, TestPdf.Text(output));

            Assert.Throws<PDFNetException>(() => new PDFDoc(output + ".missing"));
            string broken = Path.GetTempFileName();
            File.WriteAllText(broken, "not a pdf at all");
            Assert.Throws<PDFNetException>(() => new PDFDoc(broken));
        }

        [Fact]
        public void FindReplaceMatchModes()
        {
            // Default matching ignores case, so "CAT" replaces both "cat" and "Cat".
            Assert.Equal(new[] { "A dog and a dog" }, FindReplaceInto(new[] { "A cat and a Cat" }, "CAT", "dog"));
            // An empty search string changes nothing.
            Assert.Equal(new[] { "Hello" }, FindReplaceInto(new[] { "Hello" }, "", "X"));
            // The page font's WinAnsiEncoding has the euro sign at octal 200.
            Assert.Equal(new[] { "5 EUR net" }, FindReplaceInto(new[] { @"5 \200 net" }, "€", "EUR"));
            Assert.Equal(new[] { "A cat and a DOG" }, FindReplaceInto(new[] { "A cat and a Cat" }, "Cat", "DOG", new FindReplaceOptions().SetMatchCase(true)));
            // Whole-word matching leaves "catalog" alone.
            Assert.Equal(new[] { "the dog in the catalog" }, FindReplaceInto(new[] { "the cat in the catalog" }, "cat", "dog", new FindReplaceOptions().SetWholeWords(true)));
            // In wildcard mode ? takes one character and * a run: 1, ? as 2, -, * as 34, then 5,
            // so "12-345" is replaced and the match does not stretch on to the 5 in "$5".
            Assert.Equal(new[] { "Order X, price $5" }, FindReplaceInto(new[] { "Order 12-345, price $5" }, "1?-*5", "X",
                new FindReplaceOptions().SetMatchMode(FindReplaceOptions.MatchType.e_wildcards)));
            Assert.Equal(new[] { "Call [number]" }, FindReplaceInto(new[] { "Call 555-1234" }, @"\d{3}-\d{4}", "[number]",
                new FindReplaceOptions().SetMatchMode(FindReplaceOptions.MatchType.e_regex)));
        }

        [Fact]
        public void FindReplaceOnlyOnTheGivenPages()
        {
            using var doc = new PDFDoc(TestPdf.Make(new[] { TestPdf.Lines("red one"), TestPdf.Lines("red two"), TestPdf.Lines("red three") }));
            // Only pages 2 and 3 are changed.
            FindReplace.FindReplaceText(doc, "red", "blue", new FindReplaceOptions().SetPages("2-3"));
            string output = Path.GetTempFileName();
            doc.Save(output);
            Assert.Equal(new[] { "red one", "blue two", "blue three" }, TestPdf.Text(output));
        }

        static string RichPdf()
        {
            // The second text object uses render mode 3, which draws invisible text, so the page
            // has hidden text next to "Visible".
            string content = "BT /F1 12 Tf 72 720 Td (Visible) Tj ET BT 3 Tr 72 700 Td (Hidden) Tj ET";
            // The catalog gains a JavaScript open action, outlines, optional content, a metadata
            // stream, embedded files, a search index and a form; the page gains an additional
            // action and two annotations, and the later strings are the objects these entries
            // refer to.
            return TestPdf.Make(new[] { content },
                "/OpenAction << /S /JavaScript /JS (app.alert(1)) >> /Outlines 6 0 R /OCProperties << /OCGs [] /D << >> >> /Metadata 8 0 R " +
                "/Names << /EmbeddedFiles << /Names [] >> >> /PieceInfo << /SearchIndex << >> >> /AcroForm << /Fields [9 0 R] >>",
                "/AA << /O << /S /JavaScript /JS (x) >> >> /Annots [10 0 R 9 0 R]",
                "<< /Type /Outlines /First 7 0 R /Last 7 0 R /Count 1 >>",
                "<< /Title (Chapter) /Parent 6 0 R /Dest [4 0 R /Fit] >>",
                "<< /Type /Metadata /Subtype /XML /Length 5 >>\nstream\n<x/>\n\nendstream",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (name) /V (Ann) /Rect [10 10 100 30] /P 4 0 R >>",
                "<< /Type /Annot /Subtype /Text /Rect [50 50 50 50] /Contents (note) >>");
        }

        [Fact]
        public void SanitizerReportsAndRemovesContent()
        {
            using var doc = new PDFDoc(RichPdf());
            SanitizeOptions found = Sanitizer.GetSanitizableContent(doc);
            Assert.True(found.GetActions() && found.GetBookmarks() && found.GetHiddenLayers() && found.GetHiddenText() && found.GetMarkups()
                && found.GetMetadata() && found.GetEmbeddedContent() && found.GetSearchIndices() && found.GetFormData());
            // The content has no occluded text to report.
            Assert.False(found.GetOccludedText());

            // With no options every category is removed, and only the visible line remains in the
            // saved text.
            Sanitizer.SanitizeDocument(doc);
            SanitizeOptions after = Sanitizer.GetSanitizableContent(doc);
            Assert.False(after.GetActions() || after.GetBookmarks() || after.GetHiddenLayers() || after.GetHiddenText() || after.GetMarkups()
                || after.GetMetadata() || after.GetEmbeddedContent() || after.GetSearchIndices() || after.GetFormData());
            string output = Path.GetTempFileName();
            doc.Save(output);
            Assert.Equal(new[] { "Visible" }, TestPdf.Text(output));
        }

        [Fact]
        public void SanitizerRemovesOnlyTheSelectedContent()
        {
            using var doc = new PDFDoc(RichPdf());
            // Only metadata and hidden text are removed; actions, bookmarks, form data and markups
            // are still reported afterwards.
            Sanitizer.SanitizeDocument(doc, new SanitizeOptions().SetMetadata(true).SetHiddenText(true));
            SanitizeOptions after = Sanitizer.GetSanitizableContent(doc);
            Assert.False(after.GetMetadata() || after.GetHiddenText());
            Assert.True(after.GetActions() && after.GetBookmarks() && after.GetFormData() && after.GetMarkups());
        }

        [Fact]
        public void XliffExtractAndApplyThroughPathsAndFilters()
        {
            // Page 1 has two lines and page 2 one, giving unit ids p1_1, p1_2 and p2_1.
            using var doc = new PDFDoc(TestPdf.Make(new[] { TestPdf.Lines("Hello", "Fish & chips"), TestPdf.Lines("Goodbye") }));
            string xliff = Path.GetTempFileName();
            TransPDF.ExtractXLIFF(doc, xliff, new TransPDFOptions().SetSourceLanguage("en-GB"));
            string v1 = File.ReadAllText(xliff);
            Assert.Contains("version=\"1.2\"", v1);
            Assert.Contains("source-language=\"en-GB\"", v1);
            // Unit ids are page and line numbers, and "&" in the source is escaped.
            Assert.Contains("<trans-unit id=\"p1_2\"><source>Fish &amp; chips</source></trans-unit>", v1);
            Assert.Contains("<trans-unit id=\"p2_1\"><source>Goodbye</source></trans-unit>", v1);

            string xliff2 = Path.GetTempFileName();
            using (var filter = new StdFile(xliff2, StdFile.OpenMode.e_write_mode))
                TransPDF.ExtractXLIFFWithFilter(doc, filter, new TransPDFOptions().SetXLIFFVersion(TransPDFOptions.XLIFFVersion.e_xliff_version_2).SetPages("2"));
            string v2 = File.ReadAllText(xliff2);
            Assert.Contains("version=\"2.0\"", v2);
            Assert.Contains("<unit id=\"p2_1\"><segment><source>Goodbye</source></segment></unit>", v2);
            Assert.DoesNotContain("p1_1", v2);

            // Only "Hello" gets a target; the untranslated "Fish & chips" stays as it was.
            File.WriteAllText(xliff, v1.Replace("<source>Hello</source>", "<source>Hello</source><target>Bonjour</target>"));
            TransPDF.ApplyXLIFF(doc, xliff);
            // Entity references are decoded once: "&amp;amp;" becomes the literal "&amp;", and the
            // decimal and hex references both give é.
            File.WriteAllText(xliff2, v2.Replace("</source>", "</source><target>Au revoir &amp;amp; &#233;t&#xE9;</target>"));
            using (var filter = new StdFile(xliff2, StdFile.OpenMode.e_read_mode))
                TransPDF.ApplyXLIFFWithFilter(doc, filter);
            string output = Path.GetTempFileName();
            doc.Save(output);
            Assert.Equal(new[] { "Bonjour", "Fish & chips", "Au revoir &amp; été" }, TestPdf.Text(output));
        }

        [Fact]
        public void PdfUaAutoConvertMarksTheCopy()
        {
            string src = TestPdf.Make(new[] { TestPdf.Lines("Accessible"), TestPdf.Lines("Two") + " " + TestPdf.Lines("texts") }, "/Lang (de-DE)");
            string dest = Path.GetTempFileName();
            new PDFUAConformance().AutoConvert(src, dest);
            // Latin-1 maps each byte to one char, so binary streams can be searched as text.
            string pdf = File.ReadAllText(dest, Encoding.Latin1);
            Assert.Matches(@"/MarkInfo << /Marked true >>", pdf);
            Assert.Contains("/Lang (de-DE)", pdf);
            Assert.Contains("/DisplayDocTitle true", pdf);
            // The added title is the source file's name without extension, and the catalog's
            // language is kept.
            Assert.Contains("/Title (" + Path.GetFileNameWithoutExtension(src) + ")", pdf);
            Assert.Contains("<pdfuaid:part>1</pdfuaid:part>", pdf);
            Assert.Equal(new[] { "Accessible", "Two", "texts" }, TestPdf.Text(dest));

            // Each page's text objects are marked content, each MCID a /P element under the root's /Document.
            var objects = Regex.Matches(pdf, @"(\d+) 0 obj\s*(.*?)\s*endobj", RegexOptions.Singleline).ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            // Returns the object number referenced after the key, or an empty string if none.
            string Ref(string body, string key) => Regex.Match(body, key + @" (\d+) 0 R").Groups[1].Value;
            // For each of the two pages listed in /Kids, collects "page:MCID" for each text object
            // wrapped in a /P marked-content sequence of its content stream.
            var marked = Regex.Match(pdf, @"/Kids \[ (\d+) 0 R (\d+) 0 R \]").Groups.Values.Skip(1).SelectMany(page => Regex.Matches(
                objects[Ref(objects[page.Value], "/Contents")], @"/P << /MCID (\d+) >> BDC\s+BT.*?ET\s+EMC", RegexOptions.Singleline).Select(m => page.Value + ":" + m.Groups[1].Value));
            string document = objects[Ref(objects[Ref(pdf, "/StructTreeRoot")], "/K")];
            Assert.Contains("/S /Document", document);
            // The Document element's /K array lists the structure elements, each expected to be a
            // paragraph.
            var elements = Regex.Matches(Regex.Match(document, @"/K \[[^\]]*\]").Value, @"(\d+) 0 R").Select(m => objects[m.Groups[1].Value]).ToList();
            Assert.All(elements, e => Assert.Contains("/S /P ", e));
            Assert.Equal(3, marked.Count());
            // The three marked sequences, one on page 1 and two on page 2, match the elements' /Pg
            // page and /K MCID in the same order.
            Assert.Equal(marked, elements.Select(e => Ref(e, "/Pg") + ":" + Regex.Match(e, @"/K (\d+)").Groups[1].Value));
            // The parent tree maps key 0 to one element and key 1 to two, matching the marked
            // content on each page.
            Assert.Matches(@"/Nums \[ 0 \[ \d+ 0 R \] 1 \[ \d+ 0 R \d+ 0 R \] \]", pdf);
            string again = Path.GetTempFileName();
            new PDFUAConformance().AutoConvert(dest, again);
            // Converting the converted file again leaves three marked sequences, with none added.
            Assert.Equal(3, Regex.Matches(File.ReadAllText(again, Encoding.Latin1), "BDC").Count);

            // A missing source file throws.
            Assert.Throws<PDFNetException>(() => new PDFUAConformance().AutoConvert(src + ".missing", dest, new PDFUAOptions()));
        }
    }
}
