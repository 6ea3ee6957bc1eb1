using pdftron.Common;
using pdftron.Office;
using pdftron.PDF;
using Xunit;

namespace Wrapper.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void OfficeToPDFOptionsReadDefaultsAndSetValues()
        {
            var opts = new OfficeToPDFOptions();
            Assert.Equal(11.0, opts.GetDefaultPageHeight());
            Assert.True(opts.GetIncludeBookmarks());
            Assert.Equal("{{", opts.GetTemplateLeftDelimiter());
            Assert.Equal(OfficeToPDFOptions.UpdateDynamicFields.e_update_none, opts.GetUpdateDynamicFields());

            opts.SetDefaultPageWidth(5.5).SetIncludeBookmarks(false).SetLocale("fr-FR")
                .SetUpdateDynamicFields(OfficeToPDFOptions.UpdateDynamicFields.e_update_all);
            Assert.Equal(5.5, opts.GetDefaultPageWidth());
            Assert.False(opts.GetIncludeBookmarks());
            Assert.Equal("fr-FR", opts.GetLocale());
            Assert.Equal(OfficeToPDFOptions.UpdateDynamicFields.e_update_all, opts.GetUpdateDynamicFields());
        }

        [Fact]
        public void RefreshOptionsWriteThroughTheDictionary()
        {
            var opts = new RefreshOptions();
            Assert.True(opts.GetDrawBackgroundOnly());
            Assert.False(opts.GetUseRoundedCorners());
            Assert.False(opts.SetDrawBackgroundOnly(false).GetDrawBackgroundOnly());
            Assert.True(opts.SetUseRoundedCorners(true).GetUseRoundedCorners());
        }

        [Fact]
        public void FindReplaceAndTransPDFOptions()
        {
            var find = new FindReplaceOptions();
            Assert.Equal(FindReplaceOptions.MatchType.e_exact, find.GetMatchMode());
            Assert.Equal(20, find.GetBatchSize());
            find.SetMatchMode(FindReplaceOptions.MatchType.e_regex).SetPages("1-3").SetWholeWords(true);
            Assert.Equal(FindReplaceOptions.MatchType.e_regex, find.GetMatchMode());
            Assert.Equal("1-3", find.GetPages());
            Assert.True(find.GetWholeWords());

            var trans = new TransPDFOptions();
            Assert.Equal("en", trans.GetSourceLanguage());
            trans.SetXLIFFVersion(TransPDFOptions.XLIFFVersion.e_xliff_version_2).SetSourceLanguage("de");
            Assert.Equal(TransPDFOptions.XLIFFVersion.e_xliff_version_2, trans.GetXLIFFVersion());
            Assert.Equal("de", trans.GetSourceLanguage());
        }

        [Fact]
        public void SanitizeOptionsFromJson()
        {
            var opts = new SanitizeOptions("{\"Metadata\": true, \"Actions\": null}");
            Assert.True(opts.GetMetadata());
            Assert.False(opts.GetActions());
            Assert.False(opts.GetBookmarks());
            Assert.True(new SanitizeOptions().SetFormData(true).GetFormData());
        }

        [Fact]
        public void MalformedJsonThrows()
        {
            Assert.Throws<PDFNetException>(() => new SanitizeOptions("{oops"));
            Assert.Throws<PDFNetException>(() => new SanitizeOptions("[1, 2]"));
        }

        [Fact]
        public void PrintToPdfHandwritingAndDOCXCompareOptions()
        {
            var print = new PrintToPdfOptions();
            Assert.Equal(18.0, print.GetHorizontalPageMargin());
            Assert.Equal("", print.GetPageOrientation());
            Assert.Equal("landscape", print.SetPageOrientation("landscape").GetPageOrientation());

            var icr = new HandwritingICROptions();
            Assert.Equal("", icr.GetPages());
            Assert.Equal("2", icr.SetPages("2").GetPages());

            var docx = new DOCXCompareOptions();
            Assert.Equal(DOCXCompareOptions.DateMode.e_revised_save_date, docx.GetDateMode());
            docx.SetDateMode(DOCXCompareOptions.DateMode.e_empty_date).SetRevisedAuthor("Ann").SetTreatStruckoutTextAsDeleted(true);
            Assert.Equal(DOCXCompareOptions.DateMode.e_empty_date, docx.GetDateMode());
            Assert.Equal("Ann", docx.GetRevisedAuthor());
            Assert.True(docx.GetTreatStruckoutTextAsDeleted());
        }
    }
}
