/*
 * Checks that option objects return through their getters the values given to their fluent
 * setters, and that SanitizeOptions built from JSON reads its flags and rejects bad JSON.
 */
using pdftron.Common;
using pdftron.Office;
using pdftron.PDF;
using Xunit;

namespace Wrapper.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void OptionValuesAreWrittenAndReadThroughTheNativeDictionary()
        {
            var office = new OfficeToPDFOptions().SetDefaultPageWidth(5.5).SetUpdateDynamicFields(OfficeToPDFOptions.UpdateDynamicFields.e_update_all);
            Assert.Equal(5.5, office.GetDefaultPageWidth());
            Assert.Equal(OfficeToPDFOptions.UpdateDynamicFields.e_update_all, office.GetUpdateDynamicFields());
            var find = new FindReplaceOptions().SetWholeWords(true).SetPages("1-3");
            Assert.True(find.GetWholeWords());
            Assert.Equal("1-3", find.GetPages());

            // A JSON null flag reads back as false.
            var sanitize = new SanitizeOptions("{\"Metadata\": true, \"Actions\": null}");
            Assert.True(sanitize.GetMetadata());
            Assert.False(sanitize.GetActions());
        }

        [Fact]
        public void MalformedJsonThrows()
        {
            Assert.Throws<PDFNetException>(() => new SanitizeOptions("{oops"));
            // Well-formed JSON that is an array, not an object, throws too.
            Assert.Throws<PDFNetException>(() => new SanitizeOptions("[1, 2]"));
        }
    }
}
