// Stands in for the engine's add-on modules. The recognition engines are not rebuilt: data
// extraction and handwriting recognition work plainly from each page's text strings and their
// positions (a string's width is estimated as half its font size a character).
// - Data extraction: the tabular engine gives each page's rows (strings on one baseline) of cells
//   (in x order); document structure gives the text lines in order; the form engine gives a
//   field for each run of three or more underscores. The key-value and classification engines
//   are not available. XLSX output is written with libxlsxwriter.
// - Handwriting recognition: the words of the page text, with their rectangles; ProcessPDF adds
//   them as an invisible text layer (marked content /ICR).
// - Print to PDF: not available here; it always refuses, as printing needs a valid permission key.
#include "engine.h"
#include <qpdf/JSON.hh>
#include <qpdf/QUtil.hh>
#include <xlsxwriter.h>
#include <algorithm>
#include <cmath>

struct Word { std::string text; double x1, y1, x2, y2; };
static double char_width(const TextItem& t) { return t.size * 0.5; }

// Each page's strings, grouped into lines by baseline (top of the page first), in x order.
static std::vector<std::vector<TextItem>> page_lines(QPDFPageObjectHelper& page) {
    auto items = text_items(page_ops(page));
    std::stable_sort(items.begin(), items.end(), [](const TextItem& a, const TextItem& b) {
        return std::round(a.y) != std::round(b.y) ? a.y > b.y : a.x < b.x;
    });
    std::vector<std::vector<TextItem>> lines;
    for (auto& item : items) {
        if (lines.empty() || std::round(lines.back()[0].y) != std::round(item.y)) lines.emplace_back();
        lines.back().push_back(item);
    }
    return lines;
}
static JSON rect_json(double x1, double y1, double x2, double y2) {
    JSON r = JSON::makeArray();
    for (double v : {x1, y1, x2, y2}) r.addArrayElement(JSON::makeReal(std::round(v * 100) / 100));
    return r;
}
static std::vector<Word> underscore_runs(QPDFPageObjectHelper& page) {
    std::vector<Word> runs;
    for (auto& item : text_items(page_ops(page))) {
        for (size_t p = item.text.find("___"); p != std::string::npos; p = item.text.find("___", p)) {
            size_t end = item.text.find_first_not_of('_', p);
            if (end == std::string::npos) end = item.text.size();
            double x = item.x + p * char_width(item);
            runs.push_back({"", x, item.y - 2, x + (end - p) * char_width(item), item.y + item.size});
            p = end;
        }
    }
    return runs;
}

static bool extraction_available(int engine) { return engine >= 0 && engine <= 2; }
API TRN_DataExtractionModuleIsModuleAvailable(int engine, bool* result) { TRY(*result = extraction_available(engine)); }

static std::string extract(const std::string& path, int engine) {
    if (!extraction_available(engine)) error("The data extraction module for this engine is unavailable");
    QPDF q;
    q.setSuppressWarnings(true);
    q.processFile(path.c_str());
    JSON pages = JSON::makeArray();
    int n = 0;
    for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
        JSON p = pages.addArrayElement(JSON::makeDictionary());
        p.addDictionaryMember("page", JSON::makeInt(++n));
        if (engine == 1) {
            JSON fields = p.addDictionaryMember("fields", JSON::makeArray());
            for (auto& run : underscore_runs(page)) {
                JSON f = fields.addArrayElement(JSON::makeDictionary());
                f.addDictionaryMember("type", JSON::makeString("text"));
                f.addDictionaryMember("rect", rect_json(run.x1, run.y1, run.x2, run.y2));
            }
            continue;
        }
        JSON rows = p.addDictionaryMember(engine == 0 ? "rows" : "lines", JSON::makeArray());
        for (auto& line : page_lines(page)) {
            if (engine == 2) {
                std::string text;
                for (auto& item : line) text += (text.empty() ? "" : " ") + item.text;
                rows.addArrayElement(JSON::makeString(text));
                continue;
            }
            JSON cells = rows.addArrayElement(JSON::makeArray());
            for (auto& item : line) cells.addArrayElement(JSON::makeString(item.text));
        }
    }
    JSON doc = JSON::makeDictionary();
    doc.addDictionaryMember("pages", pages);
    return doc.unparse();
}
API TRN_DataExtractionModuleExtractDataAsStringWithOptsObj(void* path, int engine, void*, void** result) {
    TRY(*result = ustr(extract(str(path), engine)));
}
API TRN_DataExtractionModuleExtractDataWithOptsObj(void* path, void* json_path, int engine, void*) {
    TRY(write_file(str(json_path), extract(str(path), engine)));
}

static void write_xlsx(const std::string& pdf_path, const std::string& xlsx_path) {
    Obj tables = parse_json(extract(pdf_path, 0));
    lxw_workbook* wb = workbook_new(xlsx_path.c_str());
    if (!wb) error("Cannot write " + xlsx_path);
    for (auto& page : tables.d["pages"].a) {
        std::string name = "Page " + std::to_string((int)page.d["page"].n);
        lxw_worksheet* ws = workbook_add_worksheet(wb, name.c_str());
        auto& rows = page.d["rows"].a;
        for (size_t r = 0; r < rows.size(); r++)
            for (size_t c = 0; c < rows[r].a.size(); c++) worksheet_write_string(ws, r, c, rows[r].a[c].s.c_str(), nullptr);
    }
    if (workbook_close(wb) != LXW_NO_ERROR) error("Cannot write " + xlsx_path);
}
API TRN_DataExtractionModuleExtractToXLSXWithOptsObj(void* path, void* xlsx_path, void*) {
    TRY(write_xlsx(str(path), str(xlsx_path)));
}
API TRN_DataExtractionModuleExtractToXLSXWithFilterAndOptsObj(void* path, void* filter, void*) {
    TRY(write_filter(filter, through_temp_file([&](const char* tmp) { write_xlsx(str(path), tmp); })));
}

API TRN_DataExtractionModuleDetectAndAddFormFieldsToPDFWithOptsObj(void* d, void*) {
    TRY(QPDF& q = static_cast<Doc*>(d)->q; auto root = q.getRoot();
        if (!root.getKey("/AcroForm").isDictionary()) root.replaceKey("/AcroForm", q.makeIndirectObject(QPDFObjectHandle::parse("<< /Fields [] /DA (/Helv 0 Tf 0 g) >>")));
        auto fields = root.getKey("/AcroForm").getKey("/Fields");
        if (!fields.isArray()) root.getKey("/AcroForm").replaceKey("/Fields", fields = QPDFObjectHandle::newArray());
        for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
            auto p = page.getObjectHandle();
            if (!p.getKey("/Annots").isArray()) p.replaceKey("/Annots", QPDFObjectHandle::newArray());
            for (auto& run : underscore_runs(page)) {
                auto field = q.makeIndirectObject(QPDFObjectHandle::parse("<< /Type /Annot /Subtype /Widget /FT /Tx /F 4 >>"));
                field.replaceKey("/T", QPDFObjectHandle::newString("field" + std::to_string(fields.getArrayNItems() + 1)));
                field.replaceKey("/Rect", QPDFObjectHandle::newArray(QPDFObjectHandle::Rectangle(run.x1, run.y1, run.x2, run.y2)));
                field.replaceKey("/P", p);
                fields.appendItem(field);
                p.getKey("/Annots").appendItem(field);
            }
        });
}

// Handwriting recognition: the words of each page, in and out of the options' zones.
static std::vector<Word> page_words(QPDFPageObjectHelper& page) {
    std::vector<Word> words;
    for (auto& item : text_items(page_ops(page))) {
        if (item.invisible) continue;
        for (size_t p = item.text.find_first_not_of(' '); p != std::string::npos; p = item.text.find_first_not_of(' ', p)) {
            size_t end = std::min(item.text.find(' ', p), item.text.size());
            double x = item.x + p * char_width(item);
            words.push_back({item.text.substr(p, end - p), x, item.y, x + (end - p) * char_width(item), item.y + item.size});
            p = end;
        }
    }
    return words;
}
static bool in_zones(void* options, const char* key, int page_index, const Word& w, bool* has_zones) {
    const Obj* zones = opt(options, key);
    *has_zones = false;
    if (!zones || zones->t != Obj::Arr || page_index >= (int)zones->a.size()) return false;
    double cx = (w.x1 + w.x2) / 2, cy = (w.y1 + w.y2) / 2;
    for (auto& r : zones->a[page_index].a) {
        *has_zones = true;
        if (r.a.size() == 4 && cx >= std::min(r.a[0].n, r.a[2].n) && cx <= std::max(r.a[0].n, r.a[2].n) &&
            cy >= std::min(r.a[1].n, r.a[3].n) && cy <= std::max(r.a[1].n, r.a[3].n))
            return true;
    }
    return false;
}
static std::vector<Word> icr_words(QPDFPageObjectHelper& page, int page_index, void* options) {
    std::vector<Word> kept;
    for (auto& w : page_words(page)) {
        bool has_inclusion, has_exclusion;
        bool included = in_zones(options, "InclusionZones", page_index, w, &has_inclusion);
        bool excluded = in_zones(options, "ExclusionZones", page_index, w, &has_exclusion);
        if ((!has_inclusion || included) && !excluded) kept.push_back(w);
    }
    return kept;
}

API TRN_HandwritingICRModuleIsModuleAvailable(bool* result) { TRY(*result = true); }

API TRN_HandwritingICRModuleGetICRJsonFromPDFWithOptsObj(void* d, void* options, void** result) {
    TRY(JSON pages = JSON::makeArray(); int n = 0;
        for (auto& page : QPDFPageDocumentHelper(static_cast<Doc*>(d)->q).getAllPages()) {
            if (!in_pages(opt_text(options, "Pages", ""), ++n)) continue;
            JSON p = pages.addArrayElement(JSON::makeDictionary());
            p.addDictionaryMember("page", JSON::makeInt(n));
            JSON words = p.addDictionaryMember("words", JSON::makeArray());
            for (auto& w : icr_words(page, n - 1, options)) {
                JSON word = words.addArrayElement(JSON::makeDictionary());
                word.addDictionaryMember("text", JSON::makeString(w.text));
                word.addDictionaryMember("rect", rect_json(w.x1, w.y1, w.x2, w.y2));
            }
        }
        JSON doc = JSON::makeDictionary(); doc.addDictionaryMember("pages", pages);
        *result = ustr(doc.unparse()));
}

// Replaces a page's /ICR layer (marked content) with an invisible text layer of the words.
static void set_icr_layer(QPDF& q, QPDFPageObjectHelper& page, const std::vector<Word>& words) {
    auto ops = page_ops(page);
    for (size_t i = 0; i < ops.size(); i++) {
        if (ops[i].op != "BMC" || !ops[i].args.at(0).isNameAndEquals("/ICR")) continue;
        size_t end = i;
        while (end < ops.size() && ops[end].op != "EMC") end++;
        ops.erase(ops.begin() + i, ops.begin() + std::min(end + 1, ops.size()));
        i--;
    }
    std::string layer = "/ICR BMC BT 3 Tr\n";
    for (auto& w : words)
        layer += "/FICR " + QUtil::double_to_string(std::max(1.0, w.y2 - w.y1), 2) + " Tf 1 0 0 1 " + QUtil::double_to_string(w.x1, 2) +
                 " " + QUtil::double_to_string(w.y1, 2) + " Tm " + pdf_string(w.text).unparse() + " Tj\n";
    auto p = page.getObjectHandle();
    if (!p.getKey("/Resources").isDictionary()) p.replaceKey("/Resources", QPDFObjectHandle::newDictionary());
    auto res = p.getKey("/Resources");
    if (!res.getKey("/Font").isDictionary()) res.replaceKey("/Font", QPDFObjectHandle::newDictionary());
    res.getKey("/Font").replaceKey("/FICR", helvetica());
    page.getObjectHandle().replaceKey("/Contents", QPDFObjectHandle::newStream(&q, ops_content(ops) + layer + "ET EMC\n"));
}

API TRN_HandwritingICRModuleProcessPDFWithOptsObj(void* d, void* options) {
    TRY(QPDF& q = static_cast<Doc*>(d)->q; int n = 0;
        for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
            if (!in_pages(opt_text(options, "Pages", ""), ++n)) continue;
            set_icr_layer(q, page, icr_words(page, n - 1, options));
        });
}

API TRN_HandwritingICRModuleApplyICRJsonToPDF(void* d, void* json) {
    TRY(QPDF& q = static_cast<Doc*>(d)->q; Obj root = parse_json(str(json));
        auto pages = QPDFPageDocumentHelper(q).getAllPages();
        if (root.t != Obj::Dict || root.d["pages"].t != Obj::Arr) error("The ICR JSON has no pages");
        for (auto& p : root.d["pages"].a) {
            int n = (int)p.d["page"].n;
            if (n < 1 || n > (int)pages.size()) error("The ICR JSON names a page the document lacks");
            std::vector<Word> words;
            for (auto& w : p.d["words"].a) {
                auto& r = w.d["rect"].a;
                if (r.size() != 4) error("An ICR word has no rect");
                words.push_back({w.d["text"].s, r[0].n, r[1].n, r[2].n, r[3].n});
            }
            set_icr_layer(q, pages[n - 1], words);
        });
}

API TRN_PrintToPdfModuleIsModuleAvailable(bool* result) { TRY(*result = false); }
API TRN_PrintToPdfModulePrintToPdf(void*, void*, void*) { TRY(error("PrintToPdf requires a valid permission key")); }
API TRN_PrintToPdfModulePrintToPdfWithArray(void*, void*, intptr_t, void*) {
    TRY(error("PrintToPdf requires a valid permission key"));
}
