namespace pdftron.PDF.PDFUA
{
    /// <summary>
    /// Options for PDF/UA conversion.
    /// </summary>
    public class PDFUAOptions : OptionsBase
    {
    }
}
