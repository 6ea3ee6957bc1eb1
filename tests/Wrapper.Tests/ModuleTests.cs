/*
 * Tests the data extraction, handwriting ICR and print-to-PDF modules on the two-page PDF from
 * FormPdf. Extraction returns JSON, parsed with System.Text.Json, or XLSX zips read back by
 * SharedStrings; Words flattens ICR JSON into "page:text" strings so page and zone filters can be
 * compared as arrays. The tests check which engines are available, table, line and field output,
 * XLSX through a path and a filter, adding detected fields to a document, ICR filtering and text
 * layers, and that print-to-PDF refuses.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using pdftron.Common;
using pdftron.Filters;
using pdftron.PDF;
using Xunit;

namespace Wrapper.Tests
{
    public class ModuleTests
    {
        // A two-column line, a line with a run of underscores, and a second page.
        static string FormPdf()
        {
            // "Price" starts 200 units right of "Name" on the same baseline, which the tabular
            // engine splits into two cells.
            return TestPdf.Make(new[]
            {
                "BT /F1 10 Tf 72 700 Td (Name) Tj 200 0 Td (Price) Tj ET BT /F1 10 Tf 72 680 Td (Signature: ______) Tj ET",
                "BT /F1 10 Tf 72 700 Td (Total 5) Tj ET",
            });
        }

        [Fact]
        public void EnginesAvailableAndUnavailable()
        {
            Assert.True(DataExtractionModule.IsModuleAvailable(DataExtractionModule.DataExtractionEngine.e_tabular));
            Assert.True(DataExtractionModule.IsModuleAvailable(DataExtractionModule.DataExtractionEngine.e_doc_structure));
            Assert.True(DataExtractionModule.IsModuleAvailable(DataExtractionModule.DataExtractionEngine.e_form));
            // Tabular, structure and form engines are available; generic key-value is not.
            Assert.False(DataExtractionModule.IsModuleAvailable(DataExtractionModule.DataExtractionEngine.e_generic_key_value));
            // Asking an unavailable engine fails with a message naming it unavailable, and a
            // missing file also fails.
            var e = Assert.Throws<PDFNetException>(() => DataExtractionModule.ExtractData(FormPdf(), DataExtractionModule.DataExtractionEngine.e_doc_classification));
            Assert.Contains("unavailable", e.Message);
            Assert.Throws<PDFNetException>(() => DataExtractionModule.ExtractData("/no/such.pdf", DataExtractionModule.DataExtractionEngine.e_tabular));
        }

        [Fact]
        public void ExtractDataAsTablesLinesAndFields()
        {
            string pdf = FormPdf();
            var tabular = JsonDocument.Parse(DataExtractionModule.ExtractData(pdf, DataExtractionModule.DataExtractionEngine.e_tabular, new DataExtractionOptions())).RootElement;
            // Each row's cells are joined with "|": the first line gives two cells, the underscore
            // line one.
            Assert.Equal(new[] { "Name|Price", "Signature: ______" }, tabular.GetProperty("pages")[0].GetProperty("rows").EnumerateArray()
                .Select(row => string.Join("|", row.EnumerateArray().Select(cell => cell.GetString()))));

            string json = Path.GetTempFileName();
            DataExtractionModule.ExtractData(pdf, json, DataExtractionModule.DataExtractionEngine.e_doc_structure);
            var structure = JsonDocument.Parse(File.ReadAllText(json)).RootElement.GetProperty("pages");
            // The structure engine returns the same first line as one string joined by a space,
            // with the second page's line under its own page entry.
            Assert.Equal(new[] { "Name Price", "Signature: ______" }, structure[0].GetProperty("lines").EnumerateArray().Select(l => l.GetString()));
            Assert.Equal(new[] { "Total 5" }, structure[1].GetProperty("lines").EnumerateArray().Select(l => l.GetString()));

            var form = JsonDocument.Parse(DataExtractionModule.ExtractData(pdf, DataExtractionModule.DataExtractionEngine.e_form)).RootElement;
            // The underscore line yields exactly one field on the first page, with the same
            // rectangle that DetectAndAddFormFieldsToPDF writes below.
            var field = Assert.Single(form.GetProperty("pages")[0].GetProperty("fields").EnumerateArray());
            double[] rect = field.GetProperty("rect").EnumerateArray().Select(v => v.GetDouble()).ToArray();
            Assert.Equal(new[] { 127.0, 678, 157, 690 }, rect);
        }

        static string[] SharedStrings(string xlsx, out int sheets)
        {
            using var zip = ZipFile.OpenRead(xlsx);
            // Worksheets are counted by entry name prefix.
            sheets = zip.Entries.Count(e => e.FullName.StartsWith("xl/worksheets/sheet"));
            using var reader = new StreamReader(zip.GetEntry("xl/sharedStrings.xml").Open());
            // Only <t> elements without attributes are captured, in their order in the shared
            // strings part.
            return System.Text.RegularExpressions.Regex.Matches(reader.ReadToEnd(), "<t>([^<]*)</t>").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void ExtractToXlsxThroughPathAndFilter()
        {
            string pdf = FormPdf(), xlsx = Path.GetTempFileName(), viaFilter = Path.GetTempFileName();
            DataExtractionModule.ExtractToXLSX(pdf, xlsx);
            using (var filter = new StdFile(viaFilter, StdFile.OpenMode.e_write_mode))
                DataExtractionModule.ExtractToXLSX(pdf, filter, new DataExtractionOptions());
            foreach (string path in new[] { xlsx, viaFilter })
            {
                // The path and filter outputs hold the same strings in the same order, with two
                // sheets for the two-page input.
                Assert.Equal(new[] { "Name", "Price", "Signature: ______", "Total 5" }, SharedStrings(path, out int sheets));
                Assert.Equal(2, sheets);
            }
        }

        [Fact]
        public void DetectAndAddFormFields()
        {
            using var doc = new PDFDoc(FormPdf());
            // Detected fields are added to the document: one text field, an AcroForm entry, and
            // the extracted rectangle.
            DataExtractionModule.DetectAndAddFormFieldsToPDF(doc);
            string output = Path.GetTempFileName();
            doc.Save(output);
            string text = File.ReadAllText(output);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(text, @"/FT /Tx"));
            Assert.Contains("/AcroForm", text);
            Assert.Contains("/Rect [ 127 678 157 690 ]", text);
        }

        static string[] Words(string json)
        {
            // Each word is prefixed with its page's "page" number, keeping pages in document
            // order.
            return JsonDocument.Parse(json).RootElement.GetProperty("pages").EnumerateArray()
                .SelectMany(p => p.GetProperty("words").EnumerateArray().Select(w => p.GetProperty("page").GetInt32() + ":" + w.GetProperty("text").GetString())).ToArray();
        }

        [Fact]
        public void IcrWordsHonourPagesAndZones()
        {
            Assert.True(HandwritingICRModule.IsModuleAvailable());
            using var doc = new PDFDoc(FormPdf());
            // The underscores count as a word of their own, separate from "Signature:".
            Assert.Equal(new[] { "1:Name", "1:Price", "1:Signature:", "1:______", "2:Total", "2:5" }, Words(HandwritingICRModule.GetICRJsonFromPDF(doc)));
            // SetPages limits recognition to page 2.
            Assert.Equal(new[] { "2:Total", "2:5" }, Words(HandwritingICRModule.GetICRJsonFromPDF(doc, new HandwritingICROptions().SetPages("2"))));

            // The first page's inclusion zone spans x 0 to 150, so "Price" at x 272 is dropped;
            // the ignore zone removes "Signature:", and page 2, with no zones, is unaffected.
            var left = new RectCollection();
            left.AddRect(0, 600, 150, 720);
            var signature = new RectCollection();
            signature.AddRect(60, 670, 120, 690);
            var zoned = new HandwritingICROptions().AddInclusionZonesForPage(left, 1).AddIgnoreZonesForPage(signature, 1);
            Assert.Equal(new[] { "1:Name", "1:______", "2:Total", "2:5" }, Words(HandwritingICRModule.GetICRJsonFromPDF(doc, zoned)));
        }

        [Fact]
        public void ProcessAddsAnInvisibleLayerAndApplyReplacesIt()
        {
            using var doc = new PDFDoc(TestPdf.Make(new[] { "BT /F1 10 Tf 72 700 Td (hand written) Tj ET" }));
            // The second ProcessPDF call adds no second set of words: the saved text holds the
            // page line once and "hand" and "written" once each.
            HandwritingICRModule.ProcessPDF(doc);
            HandwritingICRModule.ProcessPDF(doc);
            string output = Path.GetTempFileName();
            doc.Save(output);
            Assert.Equal(new[] { "hand written", "hand", "written" }, TestPdf.Text(output));
            // The recognised words are written as marked content tagged ICR.
            Assert.Contains("/ICR BMC", File.ReadAllText(output));

            // Applying ICR JSON replaces the earlier recognised words, leaving "typed" in place of
            // "hand" and "written".
            HandwritingICRModule.ApplyICRJsonToPDF(doc, "{\"pages\": [{\"page\": 1, \"words\": [{\"text\": \"typed\", \"rect\": [72, 700, 97, 710]}]}]}");
            doc.Save(output);
            Assert.Equal(new[] { "hand written", "typed" }, TestPdf.Text(output));
            // Truncated JSON throws.
            Assert.Throws<PDFNetException>(() => HandwritingICRModule.ApplyICRJsonToPDF(doc, "{\"pages\": [oops"));
        }

        [Fact]
        public void PrintToPdfAlwaysRefuses()
        {
            // The module reports itself unavailable, and both overloads, single file and several
            // with null options, throw; the message mentions a permission key.
            Assert.False(PrintToPdfModule.IsModuleAvailable());
            using var doc = new PDFDoc(FormPdf());
            var e = Assert.Throws<PDFNetException>(() => PrintToPdfModule.PrintToPdf(doc, "file.docx", new PrintToPdfOptions()));
            Assert.Contains("permission key", e.Message);
            Assert.Throws<PDFNetException>(() => PrintToPdfModule.PrintToPdf(doc, new[] { "a.docx", "b.docx" }, null));
        }
    }
}
