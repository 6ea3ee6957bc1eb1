// Stands in for the engine's flow layout: an in-memory tree of paragraphs, text runs, tables,
// rows, cells, lists and items with their styles and settings, paginated into a plain PDF with
// qpdf: one standard font (Helvetica) whatever the style, a line a paragraph, a list item's label
// before its first paragraph, the cells of a row on one line, a new page when a page is full.
// Leaves out line wrapping, tab expansion, borders, colours and alignment in the drawn page.
// Number formats: the Chinese counting formats fall back to decimal, and the text formats
// (cardinal and ordinal text) to decimal past ninety-nine.
#include "engine.h"
#include <cmath>
#include <cstring>
#include <set>

enum Kind { FLOW, PARA, RUN, TABLE, ROW, CELL, LIST, ITEM };
struct Style { std::string face = "Helvetica"; double size = 12; bool bold = false, italic = false; };
struct Node {
    Kind kind; Node* parent; Style style;
    std::vector<std::unique_ptr<Node>> children;
    std::unique_ptr<Node> label_style;
    std::string text;
    double space_before = NAN, space_after = NAN, start_indent = 0, end_indent = 0, text_indent = 0, border = 0,
           default_tab = 36, row_height = 14, column_width = 72, width = 1;
    int justification = 1, halign = 1, valign = 1, rowspan = 1, format = 1, start = 1, id = -1, index = -1;
    unsigned spaces_per_tab = 4;
    bool rtl = false, cascade = false, continued = false;
    std::vector<double> tabs;
    std::string suffix = ".";
};
struct Iter { Node* node; size_t pos; };

static Node* node(void* n, Kind kind) {
    auto p = static_cast<Node*>(n);
    if (!p || p->kind != kind) error("Wrong kind of layout element");
    return p;
}
static Node* add(Node* parent, Kind kind) {
    parent->children.push_back(std::make_unique<Node>());
    Node* n = parent->children.back().get();
    n->kind = kind, n->parent = parent, n->style = parent->style, n->row_height = kind == ROW ? NAN : n->row_height;
    if (kind == LIST) n->label_style.reset(new Node{RUN, n, n->style});
    if (kind == LIST && parent->kind == ITEM && parent->parent->cascade) {
        Node* list = parent->parent;
        n->format = list->format, n->suffix = list->suffix, n->cascade = true;
    }
    return n;
}
static Node* add_para(Node* parent, void* text) {
    Node* p = add(parent, PARA);
    if (text) add(p, RUN)->text = str(text);
    return p;
}
#define SET(Name, Kind_, T, field) \
    API TRN_##Name(void* n, T v) { TRY(node(n, Kind_)->field = v); }
#define GET(Name, Kind_, T, field) \
    API TRN_##Name(void* n, T* r) { TRY(*r = node(n, Kind_)->field); }

API TRN_FlowDocumentCreate(void** result) { TRY(*result = new Node{FLOW, nullptr}); }
API TRN_FlowDocumentDestroy(Node* n) { TRY(delete n); }
API TRN_FlowDocumentAddParagraph(void* n, void** r) { TRY(*r = add_para(node(n, FLOW), nullptr)); }
API TRN_FlowDocumentAddParagraphWithText(void* n, void* text, void** r) { TRY(*r = add_para(node(n, FLOW), text)); }
API TRN_FlowDocumentAddTable(void* n, void** r) { TRY(*r = add(node(n, FLOW), TABLE)); }
API TRN_FlowDocumentAddList(void* n, void** r) { TRY(*r = add(node(n, FLOW), LIST)); }

#define AS(Name, K) API TRN_ContentElementAs##Name(Node* n, void** r) { TRY(*r = n->kind == K ? n : nullptr); }
AS(TextRun, RUN) AS(Paragraph, PARA) AS(TableCell, CELL) AS(TableRow, ROW) AS(Table, TABLE) AS(List, LIST) AS(ListItem, ITEM)
API TRN_ContentElementAsContentNode(Node* n, void** r) { TRY(*r = n->kind != RUN ? n : nullptr); }

API TRN_ContentNodeGetContentNodeIterator(Node* n, void** r) { TRY(*r = new Iter{n, 0}); }
API TRN_ContentNodeIteratorHasNext(Iter* it, bool* r) { TRY(*r = it->pos < it->node->children.size()); }
API TRN_ContentNodeIteratorCurrent(Iter* it, void** r) {
    TRY(if (it->pos >= it->node->children.size()) error("The iterator is past its end");
        *r = it->node->children[it->pos].get());
}
API TRN_ContentNodeIteratorNext(Iter* it) { TRY(it->pos++); }
API TRN_ContentNodeIteratorDestroy(Iter* it) { TRY(delete it); }

API TRN_TextRunSetText(void* n, void* text) { TRY(node(n, RUN)->text = str(text)); }
API TRN_TextRunGetText(void* n, void** r) { TRY(*r = ustr(node(n, RUN)->text)); }

API TRN_TextStyledElementSetFontFace(Node* n, void* face) { TRY(n->style.face = str(face)); }
API TRN_TextStyledElementGetFontFace(Node* n, void** r) { TRY(*r = ustr(n->style.face)); }
API TRN_TextStyledElementSetFontSize(Node* n, double v) { TRY(n->style.size = v); }
API TRN_TextStyledElementGetFontSize(Node* n, double* r) { TRY(*r = n->style.size); }
API TRN_TextStyledElementSetItalic(Node* n, bool v) { TRY(n->style.italic = v); }
API TRN_TextStyledElementIsItalic(Node* n, bool* r) { TRY(*r = n->style.italic); }
API TRN_TextStyledElementSetBold(Node* n, bool v) { TRY(n->style.bold = v); }
API TRN_TextStyledElementIsBold(Node* n, bool* r) { TRY(*r = n->style.bold); }
API TRN_TextStyledElementSetTextColor(Node*, uint8_t, uint8_t, uint8_t) { return nullptr; }
API TRN_TextStyledElementSetBackgroundColor(Node*, uint8_t, uint8_t, uint8_t) { return nullptr; }

API TRN_ParagraphAddText(void* n, void* text, void** r) { TRY(Node* run = add(node(n, PARA), RUN); run->text = str(text); *r = run); }
SET(ParagraphSetSpaceBefore, PARA, double, space_before) GET(ParagraphGetSpaceBefore, PARA, double, space_before)
SET(ParagraphSetSpaceAfter, PARA, double, space_after) GET(ParagraphGetSpaceAfter, PARA, double, space_after)
SET(ParagraphSetJustificationMode, PARA, int, justification) GET(ParagraphGetJustificationMode, PARA, int, justification)
SET(ParagraphSetStartIndent, PARA, double, start_indent) GET(ParagraphGetStartIndent, PARA, double, start_indent)
SET(ParagraphSetEndIndent, PARA, double, end_indent) GET(ParagraphGetEndIndent, PARA, double, end_indent)
SET(ParagraphSetTextIndent, PARA, double, text_indent) GET(ParagraphGetTextIndent, PARA, double, text_indent)
GET(ParagraphGetBorderThickness, PARA, double, border)
SET(ParagraphSetDefaultTabStop, PARA, double, default_tab) GET(ParagraphGetDefaultTabStop, PARA, double, default_tab)
SET(ParagraphSetSpacesPerTab, PARA, unsigned, spaces_per_tab) GET(ParagraphGetSpacesPerTab, PARA, unsigned, spaces_per_tab)
SET(ParagraphSetDisplayRtl, PARA, bool, rtl) GET(ParagraphIsDisplayRtl, PARA, bool, rtl)
API TRN_ParagraphSetBorder(void* n, double thickness, uint8_t, uint8_t, uint8_t) { TRY(node(n, PARA)->border = thickness); }
API TRN_ParagraphAddTabStop(void* n, double v) { TRY(node(n, PARA)->tabs.push_back(v)); }
API TRN_ParagraphGetNextTabStop(void* n, double pos, double* r) {
    TRY(Node* p = node(n, PARA); double next = INFINITY;
        for (double t : p->tabs) if (t > pos && t < next) next = t;
        if (std::isinf(next)) next = (std::floor(pos / p->default_tab) + 1) * p->default_tab;
        *r = next);
}

static Node* table_of(Node* cell) { return cell->parent->parent; }
API TRN_TableAddTableRow(void* n, void** r) { TRY(*r = add(node(n, TABLE), ROW)); }
API TRN_TableGetTableCell(void* n, intptr_t column, intptr_t row, void** r) {
    TRY(Node* t = node(n, TABLE);
        if (row < 0 || (size_t)row >= t->children.size() || column < 0 || (size_t)column >= t->children[row]->children.size())
            error("No table cell at column " + std::to_string(column) + ", row " + std::to_string(row));
        *r = t->children[row]->children[column].get());
}
SET(TableSetDefaultColumnWidth, TABLE, double, column_width)
SET(TableSetDefaultRowHeight, TABLE, double, row_height) GET(TableGetDefaultRowHeight, TABLE, double, row_height)
GET(TableGetBorderThickness, TABLE, double, border)
API TRN_TableSetBorder(void* n, double thickness, uint8_t, uint8_t, uint8_t) { TRY(node(n, TABLE)->border = thickness); }
API TRN_TableGetNumRows(void* n, intptr_t* r) { TRY(*r = node(n, TABLE)->children.size()); }
API TRN_TableGetNumColumns(void* n, intptr_t* r) {
    TRY(*r = 0; for (auto& row : node(n, TABLE)->children) *r = std::max<intptr_t>(*r, row->children.size()));
}
API TRN_TableRowAddTableCell(void* n, void** r) { TRY(*r = add(node(n, ROW), CELL)); }
// A row's height: one below the table's default is raised to it; 0 hides the row's cells.
static void set_row_height(Node* row, double v) {
    double min = row->parent->row_height;
    row->row_height = v != 0 && v < min ? min : v;
}
API TRN_TableRowSetRowHeight(void* n, double v) { TRY(set_row_height(node(n, ROW), v)); }
API TRN_TableRowGetNumColumns(void* n, intptr_t* r) { TRY(*r = node(n, ROW)->children.size()); }

API TRN_TableCellAddParagraph(void* n, void** r) { TRY(*r = add_para(node(n, CELL), nullptr)); }
API TRN_TableCellAddParagraphWithText(void* n, void* text, void** r) { TRY(*r = add_para(node(n, CELL), text)); }
API TRN_TableCellAddTable(void* n, void** r) { TRY(*r = add(node(n, CELL), TABLE)); }
static size_t position(Node* n) {
    auto& siblings = n->parent->children;
    for (size_t i = 0; i < siblings.size(); i++) if (siblings[i].get() == n) return i;
    return 0;
}
API TRN_TableCellMergeCellsRight(void* n, intptr_t num, void** r) {
    TRY(Node* cell = node(n, CELL);
        if (position(cell) + (size_t)cell->width + num > cell->parent->children.size()) error("Merge goes past the table's edge");
        cell->width += num; *r = cell);
}
API TRN_TableCellMergeCellsDown(void* n, intptr_t num, void** r) {
    TRY(Node* cell = node(n, CELL);
        if (position(cell->parent) + cell->rowspan + num > table_of(cell)->children.size()) error("Merge goes past the table's edge");
        cell->rowspan += num; *r = cell);
}
API TRN_TableCellSetBackgroundColor(void* n, uint8_t, uint8_t, uint8_t) { TRY(node(n, CELL)); }
API TRN_TableCellSetBorder(void* n, double thickness, uint8_t, uint8_t, uint8_t) { TRY(node(n, CELL)->border = thickness); }
GET(TableCellGetBorderThickness, CELL, double, border)
SET(TableCellSetVerticalAlignment, CELL, int, valign) GET(TableCellGetVerticalAlignment, CELL, int, valign)
SET(TableCellSetHorizontalAlignment, CELL, int, halign) GET(TableCellGetHorizontalAlignment, CELL, int, halign)
API TRN_TableCellSetHeight(void* n, double v) { TRY(set_row_height(node(n, CELL)->parent, v)); }
API TRN_TableCellGetHeight(void* n, double* r) {
    TRY(Node* c = node(n, CELL); *r = std::isnan(c->parent->row_height) ? table_of(c)->row_height : c->parent->row_height);
}
SET(TableCellSetWidth, CELL, double, width) GET(TableCellGetWidth, CELL, double, width)

static int level(Node* list) {
    int l = 0;
    for (Node* p = list->parent; p; p = p->parent) l += p->kind == LIST;
    return l;
}
static void cascade(Node* n, int format, const std::string& suffix) {
    for (auto& c : n->children) {
        if (c->kind == LIST) c->format = format, c->suffix = suffix;
        cascade(c.get(), format, suffix);
    }
}
API TRN_ListAsContentElement(void* n, void** r) { TRY(*r = node(n, LIST)); }
// A list's label (its bullet or number) has a style of its own, which starts as the list's.
API TRN_ListGetLabelStyle(void* n, void** r) { TRY(*r = node(n, LIST)->label_style.get()); }
API TRN_ListSetNumberFormat(void* n, int format, void* suffix, bool casc) {
    TRY(Node* l = node(n, LIST); l->format = format, l->suffix = str(suffix), l->cascade = casc;
        if (casc) cascade(l, format, l->suffix));
}
SET(ListSetStartIndex, LIST, int, start) GET(ListGetListIdentifier, LIST, int, id)
API TRN_ListAddItem(void* n, void** r) { TRY(*r = add(node(n, LIST), ITEM)); }
// If the last item ends with a sub-list, adds a list after it there that continues its numbering.
API TRN_ListContinueList(void* n) {
    TRY(Node* l = node(n, LIST); Node* item = l->children.empty() ? nullptr : l->children.back().get();
        if (item && !item->children.empty() && item->children.back()->kind == LIST) {
            Node* sub = item->children.back().get();
            Node* next = add(item, LIST);
            next->format = sub->format, next->suffix = sub->suffix, next->continued = true;
        });
}
API TRN_ListGetIndentationLevel(void* n, int* r) { TRY(*r = level(node(n, LIST))); }
API TRN_ListItemAsContentElement(void* n, void** r) { TRY(*r = node(n, ITEM)); }
API TRN_ListItemAddParagraph(void* n, void** r) { TRY(*r = add_para(node(n, ITEM), nullptr)); }
API TRN_ListItemAddParagraphWithText(void* n, void* text, void** r) { TRY(*r = add_para(node(n, ITEM), text)); }
API TRN_ListItemAddList(void* n, void** r) { TRY(*r = add(node(n, ITEM), LIST)); }
API TRN_ListItemGetIndentationLevel(void* n, int* r) { TRY(*r = level(node(n, ITEM)->parent)); }
API TRN_ListItemGetListIdentifier(void* n, int* r) { TRY(*r = node(n, ITEM)->parent->id); }
GET(ListItemGetItemIndex, ITEM, int, index)

// Labels by number format.
static std::string roman(int n) {
    static const std::pair<int, const char*> digits[] = {{1000, "m"}, {900, "cm"}, {500, "d"}, {400, "cd"}, {100, "c"}, {90, "xc"},
                                                        {50, "l"}, {40, "xl"}, {10, "x"}, {9, "ix"}, {5, "v"}, {4, "iv"}, {1, "i"}};
    std::string s;
    for (auto& d : digits) while (n >= d.first) s += d.second, n -= d.first;
    return s;
}
static std::string letters(int n) {
    std::string s;
    for (; n > 0; n = (n - 1) / 26) s.insert(s.begin(), char('a' + (n - 1) % 26));
    return s;
}
static std::string words(int n, bool ordinal) {
    static const char* ones[] = {"zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven",
                                 "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"};
    static const char* ones_th[] = {"zeroth", "first", "second", "third", "fourth", "fifth", "sixth", "seventh", "eighth", "ninth",
                                    "tenth", "eleventh", "twelfth", "thirteenth", "fourteenth", "fifteenth", "sixteenth",
                                    "seventeenth", "eighteenth", "nineteenth"};
    static const char* tens[] = {"", "", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety"};
    if (n < 0 || n > 99) return std::to_string(n);
    std::string s;
    if (n < 20) s = ordinal ? ones_th[n] : ones[n];
    else if (n % 10 == 0) s = ordinal ? std::string(tens[n / 10]).substr(0, strlen(tens[n / 10]) - 1) + "ieth" : tens[n / 10];
    else s = std::string(tens[n / 10]) + "-" + (ordinal ? ones_th[n % 10] : ones[n % 10]);
    s[0] = toupper(s[0]);
    return s;
}
static std::string label(Node* list, int n) {
    std::string s;
    switch (list->format) {
        case 0: return "";
        case 2: s = roman(n); break;
        case 3: s = roman(n); for (auto& c : s) c = toupper(c); break;
        case 4: s = letters(n); break;
        case 5: s = letters(n); for (auto& c : s) c = toupper(c); break;
        case 6: {
            int t = n % 100;
            s = std::to_string(n) + (t >= 11 && t <= 13 ? "th" : n % 10 == 1 ? "st" : n % 10 == 2 ? "nd" : n % 10 == 3 ? "rd" : "th");
            break;
        }
        case 7: s = words(n, true); break;
        case 10: s = words(n, false); break;
        case 11: s = (n < 10 ? "0" : "") + std::to_string(n); break;
        default: s = std::to_string(n);
    }
    return s + list->suffix;
}

// Pagination: the tree as lines of text, then the lines as pages.
struct Line { double indent, size; std::string text; };
struct Pager {
    std::vector<Line> lines;
    std::map<int, Node*> last_list;  // the last list of each level, for ContinueList
    int next_id = 0;
    static std::string flat(Node* n) {
        std::string s = n->kind == RUN ? n->text : "";
        for (auto& c : n->children) {
            std::string t = flat(c.get());
            if (!t.empty()) s += (s.empty() ? "" : " ") + t;
        }
        return s;
    }
    void walk(Node* n, double indent, std::string prefix = "") {
        switch (n->kind) {
            case PARA: lines.push_back({indent + n->start_indent + n->text_indent, n->style.size, prefix + flat(n)}); break;
            case TABLE: {
                std::set<std::pair<size_t, size_t>> covered;  // the (row, column) places that merged cells cover
                for (size_t r = 0; r < n->children.size(); r++) {
                    Node* row = n->children[r].get();
                    std::string s;
                    for (size_t c = 0; c < row->children.size(); c++) {
                        Node* cell = row->children[c].get();
                        if (covered.count({r, c})) continue;
                        for (size_t i = r; i < r + cell->rowspan; i++)
                            for (size_t j = c; j < c + (size_t)cell->width; j++) covered.insert({i, j});
                        if (cell->width != 0) s += (s.empty() ? "" : "  ") + flat(cell);
                    }
                    if (row->row_height == 0) continue;
                    lines.push_back({indent, n->style.size, prefix + s});
                    prefix.clear();
                }
                break;
            }
            case LIST: {
                int lvl = level(n), i = n->start;
                Node* prev = n->continued && last_list.count(lvl) ? last_list[lvl] : nullptr;
                n->id = prev ? prev->id : next_id++;
                if (prev && !prev->children.empty()) i = prev->children.back()->index + 1;
                last_list[lvl] = n;
                for (auto& item : n->children) {
                    item->index = i;
                    std::string lab = label(n, i++);
                    walk(item.get(), indent + 18, prefix + (lab.empty() ? "" : lab + " "));
                    prefix.clear();
                }
                break;
            }
            default:
                for (auto& c : n->children) walk(c.get(), indent, prefix), prefix.clear();
                if (!prefix.empty()) lines.push_back({indent, n->style.size, prefix});
        }
    }
};
API TRN_FlowDocumentPaginateToPDF(void* n, void** r) {
    TRY(Pager pager; pager.walk(node(n, FLOW), 0);
        auto d = std::make_unique<Doc>(); d->q.emptyPDF(); d->q.setSuppressWarnings(true);
        std::string content;
        double y = 720;
        for (auto& line : pager.lines) {
            if (y < 72 && !content.empty()) add_text_page(d->q, content), content.clear(), y = 720;
            content += "BT /F1 " + std::to_string(line.size) + " Tf " + std::to_string(72 + line.indent) + " " + std::to_string(y) +
                       " Td " + pdf_string(line.text).unparse() + " Tj ET\n";
            y -= line.size * 1.4;
        }
        add_text_page(d->q, content);
        *r = d.release());
}
