using System;
using System.Text;
using pdftron.Crypto;
using pdftron.Layout;
using pdftron.PDF;

// Digests a string, lays out a paragraph and a list, paginates them, replaces a word and saves
// the PDF to the path given on the command line.
string output = args.Length > 0 ? args[0] : "out.pdf";

byte[] digest = DigestAlgorithm.CalculateDigest(DigestAlgorithm.Type.e_sha256, Encoding.UTF8.GetBytes("hello"));
Console.WriteLine("SHA-256 of \"hello\": " + Convert.ToHexString(digest).ToLowerInvariant());

using var flow = new FlowDocument();
flow.AddParagraph("A shopping list for the weekend");
List list = flow.AddList();
list.SetNumberFormat(List.NumberFormat.e_upper_roman);
foreach (string item in new[] { "Milk", "Eggs", "Bread" })
{
    list.AddItem().AddParagraph(item);
}

using PDFDoc doc = flow.PaginateToPDF();
Console.WriteLine("Paginated a paragraph and a list of 3 items (list identifier " + list.GetListIdentifier() + ")");
FindReplace.FindReplaceText(doc, "weekend", "holidays", new FindReplaceOptions().SetWholeWords(true));
Console.WriteLine("Replaced \"weekend\" with \"holidays\"");
doc.Save(output);
Console.WriteLine("Saved " + output);
