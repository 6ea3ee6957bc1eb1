/*
 * Tests the flow-layout API: building a FlowDocument of paragraphs, lists and tables, reading
 * their settings back, and paginating to PDF. Paginate saves the paginated document to a temp file
 * and returns its text lines through TestPdf.Text, so layout is mostly checked through extracted
 * lines. The tests cover paragraph settings and tab stops, style inheritance from a parent, table
 * grid counts, heights, merging and nesting, list numbering with identifiers and indexes, the
 * child iterator and its casts, and page breaking with non-ASCII text.
 */
using System.Collections.Generic;
using System.IO;
using pdftron.Common;
using pdftron.Layout;
using pdftron.PDF;
using Xunit;

namespace Wrapper.Tests
{
    public class LayoutTests
    {
        /// <summary>
        /// The paginated PDFDoc is disposed once saved; only the temp file and its extracted lines
        /// remain.
        /// </summary>
        static string[] Paginate(FlowDocument flow)
        {
            string output = Path.GetTempFileName();
            using PDFDoc doc = flow.PaginateToPDF();
            doc.Save(output);
            return TestPdf.Text(output);
        }

        [Fact]
        public void ParagraphTextAndSettings()
        {
            using var flow = new FlowDocument();
            Paragraph para = flow.AddParagraph("Hello");
            // AddText appends a second run to the paragraph; the extracted line joins the runs
            // with a space, giving "Hello world" at the end.
            TextRun run = para.AddText("there");
            Assert.Equal("there", run.GetText());
            run.SetText("world");
            Assert.Equal("world", run.GetText());

            // Unset spacing reads back as NaN, not zero.
            Assert.True(double.IsNaN(para.GetSpaceBefore()));
            para.SetSpaceBefore(6);
            para.SetJustificationMode(Paragraph.TextJustification.e_center);
            para.SetStartIndent(10);
            para.SetTextIndent(4);
            para.SetBorder(1.5, 0, 0, 0);
            para.SetSpacesPerTab(2);
            para.SetDisplayRtl(true);
            Assert.Equal(6, para.GetSpaceBefore());
            // Setting space before leaves space after unset, still NaN.
            Assert.True(double.IsNaN(para.GetSpaceAfter()));
            Assert.Equal(Paragraph.TextJustification.e_center, para.GetJustificationMode());
            Assert.Equal(10, para.GetStartIndent());
            Assert.Equal(4, para.GetTextIndent());
            Assert.Equal(1.5, para.GetBorderThickness());
            Assert.Equal(2u, para.GetSpacesPerTab());
            Assert.True(para.IsDisplayRtl());

            // With explicit stops at 30 and 120 and a default of 50, GetNextTabStop returns the
            // first stop strictly past the position: 0 gives 30, 30 gives 120, and past the last
            // explicit stop 120 the next multiple of 50 is 150.
            para.SetDefaultTabStop(50);
            para.AddTabStop(30);
            para.AddTabStop(120);
            Assert.Equal(30, para.GetNextTabStop(0));
            Assert.Equal(120, para.GetNextTabStop(30));
            Assert.Equal(150, para.GetNextTabStop(120));

            // None of these settings changes the extracted text.
            Assert.Equal(new[] { "Hello world" }, Paginate(flow));
        }

        [Fact]
        public void ChildrenStartWithTheirParentsStyle()
        {
            using var flow = new FlowDocument();
            List list = flow.AddList();
            // The list's text style set here is what items added afterwards start from.
            TextStyledElement style = list.GetTextStyledElement();
            style.SetFontFace("Courier");
            style.SetFontSize(9);
            style.SetBold(true);
            style.SetItalic(true);
            // The label style is separate from the item style and keeps its own settings, as the
            // fresh GetLabelStyle call shows.
            TextStyledElement label = list.GetLabelStyle();
            label.SetFontFace("Symbol");
            label.SetTextColor(255, 0, 0);
            label.SetBackgroundColor(0, 0, 255);
            Assert.Equal("Symbol", list.GetLabelStyle().GetFontFace());
            // An item added to the styled list starts with the list's font, size, bold and italic.
            TextStyledElement item = list.AddItem().GetTextStyledElement();
            Assert.Equal("Courier", item.GetFontFace());
            Assert.Equal(9, item.GetFontSize());
            Assert.True(item.IsBold() && item.IsItalic());
            // A paragraph added straight to the flow does not take the list's style and starts
            // with Helvetica.
            Assert.Equal("Helvetica", flow.AddParagraph().GetTextStyledElement().GetFontFace());
        }

        [Fact]
        public void TablesCountMergeAndFailOutsideTheGrid()
        {
            using var flow = new FlowDocument();
            Table table = flow.AddTable();
            table.SetDefaultRowHeight(20);
            table.SetBorder(2, 0, 0, 0);
            TableRow first = table.AddTableRow();
            // Only the first row gets three cells; the next two rows have one each, yet the table
            // reports three columns, the widest row's count.
            for (int i = 0; i < 3; i++) first.AddTableCell().AddParagraph("c" + i);
            table.AddTableRow().AddTableCell();
            table.AddTableRow().AddTableCell();
            Assert.Equal(3u, table.GetNumRows());
            Assert.Equal(3u, table.GetNumColumns());
            Assert.Equal(3u, first.GetNumColumns());
            Assert.Equal(20, table.GetDefaultRowHeight());
            Assert.Equal(2, table.GetBorderThickness());
            // The arguments are column then row, as (2, 0) below shows by taking the first row's
            // height: column 3 is past the three columns and row 9 past the three rows.
            Assert.Throws<PDFNetException>(() => table.GetTableCell(3, 0));
            Assert.Throws<PDFNetException>(() => table.GetTableCell(0, 9));

            TableCell cell = table.GetTableCell(0, 0);
            // A new cell takes the table's default row height of 20, and SetHeight(5) below it
            // still reads back 20.
            Assert.Equal(20, cell.GetHeight());
            cell.SetHeight(5);
            Assert.Equal(20, cell.GetHeight());
            first.SetRowHeight(30);
            // Setting the first row's height to 30 raises the third cell of that row too.
            Assert.Equal(30, table.GetTableCell(2, 0).GetHeight());
            cell.SetVerticalAlignment(TableCell.CellAlignmentVertical.e_bottom);
            cell.SetHorizontalAlignment(TableCell.CellAlignmentHorizontal.e_right);
            Assert.Equal(TableCell.CellAlignmentVertical.e_bottom, cell.GetVerticalAlignment());
            Assert.Equal(TableCell.CellAlignmentHorizontal.e_right, cell.GetHorizontalAlignment());
            // Merging right by 2 joins the cell with the two to its right, so its width is 3.
            Assert.Equal(3, cell.MergeCellsRight(2).GetWidth());
            // From column 1, merging two cells right would reach past the third column, so it
            // throws.
            Assert.Throws<PDFNetException>(() => table.GetTableCell(1, 0).MergeCellsRight(2));
            // Merging down by 2 spans all three rows; a second merge down on the same cell throws.
            cell.MergeCellsDown(2);
            Assert.Throws<PDFNetException>(() => cell.MergeCellsDown(1));
            TableCell nested = table.GetTableCell(0, 0);
            // A table nested inside the merged top-left cell adds its own row, cell and paragraph.
            nested.AddTable().AddTableRow().AddTableCell().AddParagraph("inner");
            nested.SetBorder(1, 0, 0, 0);
            Assert.Equal(1, nested.GetBorderThickness());
            // Only the first row's "c0" and the nested "inner" appear, followed by empty lines for
            // the two lower rows.
            Assert.Equal(new[] { "c0 inner", "", "" }, Paginate(flow));
        }

        [Fact]
        public void ListLevelsIdentifiersAndIndexes()
        {
            using var flow = new FlowDocument();
            List list = flow.AddList();
            // Lower-letter labels with ")" as delimiter; with the start index of 3 the first item
            // is labelled "c)".
            list.SetNumberFormat(List.NumberFormat.e_lower_letter, ")", true);
            list.SetStartIndex(3);
            ListItem first = list.AddItem();
            first.AddParagraph("first");
            List sub = first.AddList();
            ListItem nested = sub.AddItem();
            nested.AddParagraph("nested");
            list.ContinueList();
            // The iterator runs over first's children; after two Next calls it is on a child list
            // that shares sub's identifier, so "more" continues the sub-list numbering as "b)".
            ContentNodeIterator it = first.GetContentNodeIterator();
            it.Next();
            it.Next();
            ListItem more = it.Current().AsList().AddItem();
            more.AddParagraph("more");
            // The second top-level item follows first's index 3, so it is labelled "d)".
            ListItem second = list.AddItem();
            second.AddParagraph().AddText("second");
            list.ContinueList();
            // A separate list added to the flow gets its own identifier and the default decimal
            // labels, starting at "1.".
            List next = flow.AddList();
            next.ContinueList();
            next.AddItem().AddParagraph("third");

            Assert.Equal(0, list.GetIndentationLevel());
            Assert.Equal(1, sub.GetIndentationLevel());
            Assert.Equal(1, nested.GetIndentationLevel());
            // Until pagination, list identifiers and item indexes read as -1; indentation levels
            // are known at once.
            Assert.Equal(-1, list.GetListIdentifier());
            Assert.Equal(-1, first.GetItemIndex());
            Assert.Equal(-1, nested.GetListIdentifier());

            Assert.Equal(new[] { "c) first", "a) nested", "b) more", "d) second", "1. third" }, Paginate(flow));
            // After Paginate the indexes and identifiers are assigned: items keep their list's
            // identifier, and nested or separate lists get different ones.
            Assert.Equal(3, first.GetItemIndex());
            Assert.Equal(4, second.GetItemIndex());
            Assert.Equal(2, more.GetItemIndex());
            Assert.Equal(list.GetListIdentifier(), first.GetListIdentifier());
            Assert.NotEqual(list.GetListIdentifier(), sub.GetListIdentifier());
            Assert.Equal(sub.GetListIdentifier(), more.GetListIdentifier());
            Assert.NotEqual(list.GetListIdentifier(), next.GetListIdentifier());
        }

        [Theory]
        [InlineData(List.NumberFormat.e_decimal, "2.")]
        [InlineData(List.NumberFormat.e_lower_roman, "ii.")]
        [InlineData(List.NumberFormat.e_upper_letter, "B.")]
        [InlineData(List.NumberFormat.e_ordinal, "2nd.")]
        [InlineData(List.NumberFormat.e_ordinal_text, "Second.")]
        [InlineData(List.NumberFormat.e_cardinal_text, "Two.")]
        [InlineData(List.NumberFormat.e_decimal_zero, "02.")]
        public void LabelsFollowTheNumberFormat(List.NumberFormat format, string label)
        {
            using var flow = new FlowDocument();
            List list = flow.AddList();
            list.SetNumberFormat(format);
            list.AddItem().AddParagraph("a");
            list.AddItem().AddParagraph("b");
            // Index 1 is the second item's line, so each case checks how the second number is
            // written in that format.
            Assert.Equal(label + " b", Paginate(flow)[1]);
        }

        [Fact]
        public void IteratorWalksChildrenAndCastsByKind()
        {
            using var flow = new FlowDocument();
            Paragraph para = flow.AddParagraph("one");
            para.AddText("two");
            var texts = new List<string>();
            // The first Current comes before any Next, and HasNext is checked before each read, so
            // the loop visits both runs, the first one included.
            for (ContentNodeIterator it = para.GetContentNodeIterator(); it.HasNext(); it.Next())
            {
                ContentElement element = it.Current();
                // A text run is neither a paragraph nor a content node; only AsTextRun returns it.
                Assert.Null(element.AsParagraph());
                Assert.Null(element.AsContentNode());
                texts.Add(element.AsTextRun().GetText());
            }
            Assert.Equal(new[] { "one", "two" }, texts);
            // Each As method returns the element only for its own kind and null for the others.
            Assert.NotNull(para.AsParagraph());
            Assert.Null(para.AsTable());
            Assert.Null(para.AsList());
            Assert.Null(para.AsListItem());
            Assert.Null(para.AsTableRow());
            Assert.NotNull(flow.AddList().AddItem().AsListItem());
        }

        [Fact]
        public void PaginateShowsParagraphListAndTableAndBreaksPages()
        {
            using var flow = new FlowDocument();
            flow.AddParagraph("Shopping – 5 €");
            List list = flow.AddList();
            list.SetNumberFormat(List.NumberFormat.e_upper_roman);
            foreach (string item in new[] { "Milk", "Eggs", "Bread" }) list.AddItem().AddParagraph(item);
            Table table = flow.AddTable();
            for (int r = 0; r < 2; r++)
            {
                TableRow row = table.AddTableRow();
                for (int c = 0; c < 2; c++) row.AddTableCell().AddParagraph("r" + r + "c" + c);
            }
            // The first line, holding the en dash and euro sign, is skipped here and checked in
            // the raw PDF below; list labels are upper roman and cells of one row are separated by
            // two spaces.
            Assert.Equal(new[] { "I. Milk", "II. Eggs", "III. Bread", "r0c0  r0c1", "r1c0  r1c1" }, Paginate(flow)[1..]);

            // Sixty more paragraphs overflow the first page, so the saved PDF must hold exactly
            // two page objects.
            for (int i = 0; i < 60; i++) flow.AddParagraph("line " + i);
            string output = Path.GetTempFileName();
            flow.PaginateToPDF().Save(output);
            string pdf = File.ReadAllText(output);
            // The page font's WinAnsiEncoding has the en dash at octal 226 and the euro sign at 200.
            Assert.Contains(@"(Shopping \226 5 \200) Tj", pdf);
            // The \b keeps /Type /Pages from being counted as a page.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(pdf, @"/Type /Page\b").Count);
        }
    }
}
