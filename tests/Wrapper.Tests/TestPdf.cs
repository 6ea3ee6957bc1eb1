using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Wrapper.Tests
{
    // Writes small PDFs for the tests and reads the text back from saved files.
    static class TestPdf
    {
        // pages: each page's content stream. catalog, page: extra dictionary entries. objects:
        // extra objects, numbered from 4 + 2 * pages.Length on.
        public static string Make(string[] pages, string catalog = "", string page = "", params string[] objects)
        {
            var bodies = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R " + catalog + " >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((_, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Length + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            for (int i = 0; i < pages.Length; i++)
            {
                bodies.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R " + page + " >>");
                bodies.Add("<< /Length " + Encoding.Latin1.GetByteCount(pages[i]) + " >>\nstream\n" + pages[i] + "\nendstream");
            }
            bodies.AddRange(objects);
            var pdf = new StringBuilder("%PDF-1.7\n");
            var offsets = new List<int>();
            for (int i = 0; i < bodies.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(bodies[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(bodies.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(bodies.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            string path = Path.GetTempFileName();
            File.WriteAllText(path, pdf.ToString(), Encoding.Latin1);
            return path;
        }

        // A page showing each line with Tj, a line below the other.
        public static string Lines(params string[] lines)
        {
            return "BT /F1 12 Tf 72 720 Td 14 TL " + string.Join(" ", lines.Select(l => "(" + l + ") Tj T*")) + " ET";
        }

        // The strings shown in a saved file, in order.
        public static string[] Text(string path)
        {
            return Regex.Matches(File.ReadAllText(path, Encoding.Latin1), @"\(((?:\\.|[^\\)])*)\)\s*(?:Tj|')").Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1")).ToArray();
        }
    }
}
