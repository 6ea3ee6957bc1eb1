/*
 * Exercises text shaping through a CID TrueType font created inside a freshly generated one-page
 * PDF. The cases are a word that shapes fully, a string with a character the font lacks, a file
 * that is not a font, and a font path that does not exist. One extra test checks which algorithm
 * codes the custom security handler constructor accepts.
 */
using System.IO;
using pdftron.Common;
using pdftron.PDF;
using pdftron.SDF;
using Xunit;

namespace Wrapper.Tests
{
    public class ShapingTests
    {
        /// <summary>
        /// Absolute system path, so these tests need this font file installed at exactly that
        /// location.
        /// </summary>
        const string DejaVu = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        static Font LoadFont(string path)
        {
            // Each call writes a new temp PDF with one page showing "x" and creates the font in a
            // new PDFDoc opened from it; the temp file is left behind.
            return Font.CreateCIDTrueTypeFont(new PDFDoc(TestPdf.Make(new[] { TestPdf.Lines("x") })), path);
        }

        [Fact]
        public void ShapesAWordIntoGlyphsInVisualOrder()
        {
            using ShapedText shaped = LoadFont(DejaVu).GetShapedText("office");
            Assert.Equal("office", shaped.GetText());
            Assert.Equal(ShapedText.ShapingStatus.e_full_shaping, shaped.GetShapingStatus());
            Assert.Equal(ShapedText.FailureReason.e_no_failure, shaped.GetFailureReason());
            int n = shaped.GetNumGlyphs();
            // "office" has six characters, so at most six glyphs are expected; a lower count is
            // accepted, which allows several letters to come out as one glyph.
            Assert.InRange(n, 1, 6);
            for (uint i = 0; i < n; i++)
            {
                Assert.NotEqual(0u, shaped.GetGlyph(i));
                Assert.Equal(0, shaped.GetGlyphYPos(i));
                // Strictly increasing x positions are what visual order means here: each glyph
                // sits to the right of the one before it.
                if (i > 0) Assert.True(shaped.GetGlyphXPos(i) > shaped.GetGlyphXPos(i - 1));
            }
            Assert.Equal(1.0 / 2048, shaped.GetScale());
            // Index n is one past the last glyph, so it must throw rather than return a value.
            Assert.Throws<PDFNetException>(() => shaped.GetGlyph((uint)n));
        }

        [Fact]
        public void MissingGlyphsAndNonFontsShapePartlyOrNotAtAll()
        {
            using ShapedText partial = LoadFont(DejaVu).GetShapedText("a\U0001F9FFb");
            // The middle code point has no glyph in this font, so only part of the string is
            // shaped.
            Assert.Equal(ShapedText.ShapingStatus.e_partial_shaping, partial.GetShapingStatus());

            string notAFont = Path.GetTempFileName();
            // A readable file with plain text still yields a Font object; the failure shows up
            // only as a shaping status.
            File.WriteAllText(notAFont, "just text");
            using ShapedText none = LoadFont(notAFont).GetShapedText("abc");
            Assert.Equal(ShapedText.ShapingStatus.e_no_shaping, none.GetShapingStatus());
            Assert.Equal(ShapedText.FailureReason.e_unsupported_font_type, none.GetFailureReason());
            Assert.Equal(0, none.GetNumGlyphs());

            // A path that does not exist fails earlier, when the font is created.
            Assert.Throws<PDFNetException>(() => LoadFont(DejaVu + ".missing"));
        }

        [Fact]
        public void CustomSecurityHandlerNeedsACodeAboveTheBuiltInOnes()
        {
            // The lowest accepted code is one above e_AES_256, and the line below shows that an
            // equal code is rejected.
            new PDFTronCustomSecurityHandler((int)SecurityHandler.AlgorithmType.e_AES_256 + 1).Dispose();
            var e = Assert.Throws<PDFNetException>(() => new PDFTronCustomSecurityHandler((int)SecurityHandler.AlgorithmType.e_AES_256));
            Assert.Contains("greater than every built-in", e.Message);
        }
    }
}
