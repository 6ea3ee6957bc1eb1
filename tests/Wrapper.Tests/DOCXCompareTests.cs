/*
 * Tests the DOCX comparison API by writing small Word packages to temp files, comparing them, and
 * reading back the body XML of the output. Docx zips a package with content types, relationships,
 * a main document built from P's one-run paragraphs, and core properties whose modified timestamp
 * can become the revision date. Body pulls the body's inner XML out of a result so tests can match
 * exact revision markup. The tests cover the result flags, date modes and struck-out text,
 * filter-based input and output matching the path-based call, and failure on unreadable input.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using pdftron.Common;
using pdftron.Filters;
using pdftron.Office;
using Xunit;

namespace Wrapper.Tests
{
    public class DOCXCompareTests
    {
        // A minimal DOCX package whose body holds the given paragraphs' XML.
        static string Docx(string modified, params string[] paragraphs)
        {
            // GetTempFileName creates an empty file, and ZipFile.Open in Create mode will not open
            // an existing file, so the path is deleted and only its unique name is kept.
            string path = Path.GetTempFileName();
            File.Delete(path);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Each entry is written and its writer disposed before the next CreateEntry,
                // because a ZipArchive in Create mode allows only one entry stream open at a time.
                void Add(string name, string text)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                    writer.Write(text);
                }
                // Without the override for word/document.xml the package would not declare a
                // WordprocessingML main part.
                Add("[Content_Types].xml", "<?xml version=\"1.0\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                    "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                Add("_rels/.rels", "<?xml version=\"1.0\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" +
                    "<Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                // The paragraphs are concatenated as given and followed by an empty sectPr, so a
                // call with no paragraphs yields a body holding only sectPr.
                Add("word/document.xml", "<?xml version=\"1.0\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" +
                    string.Concat(paragraphs) + "<w:sectPr/></w:body></w:document>");
                Add("docProps/core.xml", "<?xml version=\"1.0\"?><cp:coreProperties xmlns:cp=\"http://schemas.openxmlformats.org/package/2006/metadata/core-properties\" " +
                    "xmlns:dcterms=\"http://purl.org/dc/terms/\"><dcterms:modified>" + modified + "</dcterms:modified></cp:coreProperties>");
            }
            // The archive has been closed by the using block, so the returned file is a complete
            // zip.
            return path;
        }

        /// <summary>
        /// Neither text nor runProperties is escaped: callers pass ready XML such as "&amp;amp;" or
        /// a w:rPr element, which goes inside the run before w:t.
        /// </summary>
        static string P(string text, string runProperties = "")
        {
            return "<w:p><w:r>" + runProperties + "<w:t>" + text + "</w:t></w:r></w:p>";
        }

        static string Body(string docx)
        {
            using ZipArchive zip = ZipFile.OpenRead(docx);
            using var reader = new StreamReader(zip.GetEntry("word/document.xml").Open());
            // The greedy group takes everything between the first <w:body> and the last </w:body>;
            // '.' does not cross newlines, so a body split over lines gives no match and an empty
            // string.
            return Regex.Match(reader.ReadToEnd(), "<w:body>(.*)</w:body>").Groups[1].Value;
        }

        [Fact]
        public void CompareMarksChangedAndAddedParagraphs()
        {
            string original = Docx("2026-01-01T00:00:00Z", P("Intro"), P("Old middle"), P("End"));
            // The middle paragraph's text changes and gains centre justification, and a fourth
            // paragraph is appended.
            string revised = Docx("2026-03-04T05:06:07Z", P("Intro"), "<w:p><w:pPr><w:jc w:val=\"center\"/></w:pPr><w:r><w:t>New middle</w:t></w:r></w:p>",
                P("End"), P("Appendix &amp; notes"));
            string output = Path.GetTempFileName();
            using DOCXCompareResult result = DOCXCompare.Compare(original, revised, output, new DOCXCompareOptions().SetRevisedAuthor("Ann"));
            Assert.True(result.DifferencesDetected());
            Assert.False(result.OriginalContainsTrackedChanges());
            Assert.False(result.RevisedContainsTrackedChanges());

            // The expected revision date is the revised package's modified timestamp, and the
            // author is the one set in the options.
            string attrs = "w:author=\"Ann\" w:date=\"2026-03-04T05:06:07Z\"";
            string Mark(string tag, int id) => "<w:rPr><w:" + tag + " w:id=\"" + id + "\" " + attrs + "/></w:rPr>";
            // Ids count from 1 in document order and each changed paragraph takes two: the
            // run-level w:del or w:ins gets the odd id and its paragraph mark the next even one,
            // so the deletion takes 1 and 2, the new middle 3 and 4, the appendix 5 and 6.
            // Unchanged paragraphs are copied as built, and the revised paragraph's own w:jc stays
            // ahead of the mark.
            Assert.Equal(P("Intro") + "<w:p><w:pPr>" + Mark("del", 2) + "</w:pPr>" +
                "<w:del w:id=\"1\" " + attrs + "><w:r><w:delText xml:space=\"preserve\">Old middle</w:delText></w:r></w:del></w:p>" +
                "<w:p><w:pPr><w:jc w:val=\"center\"/>" + Mark("ins", 4) + "</w:pPr>" +
                "<w:ins w:id=\"3\" " + attrs + "><w:r><w:t>New middle</w:t></w:r></w:ins></w:p>" + P("End") + "<w:p><w:pPr>" + Mark("ins", 6) + "</w:pPr>" +
                "<w:ins w:id=\"5\" " + attrs + "><w:r><w:t>Appendix &amp; notes</w:t></w:r></w:ins></w:p><w:sectPr/>", Body(output));
        }

        [Fact]
        public void SameTextGivesNoDifferencesAndTrackedInputIsReported()
        {
            // The revised text equals the original's but sits inside an existing w:ins, with an
            // empty modified timestamp.
            string tracked = Docx("", "<w:p><w:ins w:id=\"9\" w:author=\"x\"><w:r><w:t>Same</w:t></w:r></w:ins></w:p>");
            using DOCXCompareResult result = DOCXCompare.Compare(Docx("", P("Same")), tracked, Path.GetTempFileName());
            // Only the text is compared, so no difference is found even though the revised input
            // is flagged as holding tracked changes.
            Assert.False(result.DifferencesDetected());
            Assert.False(result.OriginalContainsTrackedChanges());
            Assert.True(result.RevisedContainsTrackedChanges());
        }

        [Fact]
        public void DateModesAndStruckOutText()
        {
            // With the default empty val the run is struck; the "0" and "false" values used below
            // switch strike off.
            string Struck(string text, string val = "") => "<w:r><w:rPr><w:strike" + val + "/></w:rPr><w:t>" + text + "</w:t></w:r>";
            string original = Docx("2026-01-01T00:00:00Z", "<w:p><w:r><w:t>Keep</w:t></w:r>" + Struck(" old") + Struck("!", " w:val=\"0\"") + "</w:p>");
            string revised = Docx("2026-02-02T00:00:00Z", "<w:p><w:r><w:t>Keep</w:t></w:r>" + Struck(" gone") + Struck("!", " w:val=\"false\"") + "</w:p>");
            string output = Path.GetTempFileName();
            // In empty-date mode every revision gets an empty w:date.
            DOCXCompare.Compare(original, revised, output, new DOCXCompareOptions().SetDateMode(DOCXCompareOptions.DateMode.e_empty_date)).Dispose();
            Assert.Contains("w:date=\"\"", Body(output));
            // Struck-out text is compared like any other here, so the changed struck run still
            // yields an insertion.
            Assert.Contains("<w:ins", Body(output));

            // The options date replaces the timestamp taken from the package, and with no author
            // set the expected author is "Unknown".
            var struck = new DOCXCompareOptions().SetTreatStruckoutTextAsDeleted(true).SetRevisedDate("2030-01-01T00:00:00Z");
            using DOCXCompareResult result = DOCXCompare.Compare(original, revised, output, struck);
            Assert.True(result.DifferencesDetected());
            // The struck run of the revised text becomes a deletion with id 1 that keeps its
            // w:strike run properties.
            Assert.Contains("<w:del w:id=\"1\" w:author=\"Unknown\" w:date=\"2030-01-01T00:00:00Z\"><w:r><w:rPr><w:strike/></w:rPr><w:delText> gone</w:delText></w:r></w:del>", Body(output));
            // Struck text on both sides counts as deleted, so the visible text "Keep!" matches and
            // nothing is inserted.
            Assert.DoesNotContain("<w:ins", Body(output));
            // The "!" runs have strike explicitly off, so they are never deleted.
            Assert.DoesNotContain("<w:delText>!", Body(output));
            // A struck run of an inserted paragraph is inserted, then deleted: its w:del sits inside a w:ins.
            DOCXCompare.Compare(Docx("2026-01-01T00:00:00Z"), revised, output, struck).Dispose();
            Assert.Matches("<w:ins [^>]*><w:del [^>]*><w:r><w:rPr><w:strike/></w:rPr><w:delText> gone</w:delText></w:r></w:del></w:ins>", Body(output));

            DOCXCompare.Compare(original, revised, output, new DOCXCompareOptions().SetDateMode(DOCXCompareOptions.DateMode.e_current_date)).Dispose();
            // The current-date mode writes the time of the call, so only the timestamp's shape is
            // checked.
            Assert.Matches("w:date=\"20\\d\\d-\\d\\d-\\d\\dT\\d\\d:\\d\\d:\\d\\dZ\"", Body(output));
        }

        [Fact]
        public void FiltersGiveTheSameOutputAsPaths()
        {
            string original = Docx("2026-01-01T00:00:00Z", P("A")), revised = Docx("2026-01-02T00:00:00Z", P("B"));
            string byPath = Path.GetTempFileName(), byFilter = Path.GetTempFileName();
            DOCXCompare.Compare(original, revised, byPath).Dispose();
            // The same inputs go through StdFile filters, and Body reads byFilter only after the
            // using chain has disposed all three.
            using (var o = new StdFile(original, StdFile.OpenMode.e_read_mode))
            using (var r = new StdFile(revised, StdFile.OpenMode.e_read_mode))
            using (var w = new StdFile(byFilter, StdFile.OpenMode.e_write_mode))
                Assert.True(DOCXCompare.CompareWithFilter(o, r, w).DifferencesDetected());
            Assert.Equal(Body(byPath), Body(byFilter));
        }

        [Fact]
        public void MissingOrNonDocxInputFails()
        {
            string revised = Docx("", P("x"));
            // A missing original fails with PDFNetException instead of returning a result.
            Assert.Throws<PDFNetException>(() => DOCXCompare.Compare("/no/such.docx", revised, Path.GetTempFileName()));
            string text = Path.GetTempFileName();
            File.WriteAllText(text, "plain text");
            // A plain-text file in the revised slot also fails, even with explicit options.
            Assert.Throws<PDFNetException>(() => DOCXCompare.Compare(revised, text, Path.GetTempFileName(), new DOCXCompareOptions()));
        }
    }
}
