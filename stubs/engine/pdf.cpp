// Stands in for the engine's PDF document area on qpdf: opening and saving documents, page text,
// find and replace, sanitizing, XLIFF extraction and application, and PDF/UA conversion.
// Leaves out: reflow, alignment and batch size of find and replace (layout work); the structure
// tags and package ids that extraction adds to the document; fonts' own encodings (shown strings
// are read and written as WinAnsiEncoding); occluded text, which needs a renderer and is reported
// false; in PDF/UA tagging, any structure beyond paragraphs (no headings, lists, tables or figures
// are recognised).
#include "engine.h"
#include <qpdf/QPDFWriter.hh>
#include <qpdf/QUtil.hh>
#include <regex>

static Doc* doc(void* d) { if (!d) error("No document"); return static_cast<Doc*>(d); }

API TRN_PDFDocCreateFromFilePath(void* path, void** result) {
    TRY(auto d = std::make_unique<Doc>(); d->q.setSuppressWarnings(true);
        d->q.processFile(str(path).c_str()); *result = d.release());
}
API TRN_PDFDocDestroy(Doc* d) { TRY(delete d); }

void save_doc(QPDF& q, const std::string& path) {
    std::string tmp = path + ".tmp";
    QPDFWriter w(q, tmp.c_str());
    w.setStreamDataMode(qpdf_s_uncompress);
    w.setObjectStreamMode(qpdf_o_disable);
    w.write();
    if (rename(tmp.c_str(), path.c_str())) error("Cannot write " + path);
}
API TRN_PDFDocSave(void* d, void* path) { TRY(save_doc(doc(d)->q, str(path))); }

struct OpCollector : QPDFObjectHandle::ParserCallbacks {
    std::vector<Op> ops;
    std::vector<QPDFObjectHandle> args;
    void handleObject(QPDFObjectHandle obj) override {
        if (obj.isOperator()) ops.push_back({args, obj.getOperatorValue()}), args.clear();
        else if (obj.isInlineImage()) ops.push_back({{obj}, ""}), args.clear();
        else args.push_back(obj);
    }
    void handleEOF() override {}
};
std::vector<Op> page_ops(QPDFPageObjectHelper& page) {
    OpCollector c;
    page.parseContents(&c);
    return c.ops;
}
std::string ops_content(const std::vector<Op>& ops) {
    std::string out;
    for (auto& op : ops) {
        for (auto& a : op.args) out += a.unparse() + " ";
        out += op.op + "\n";
    }
    return out;
}
void set_page_ops(QPDF& q, QPDFPageObjectHelper& page, const std::vector<Op>& ops) {
    page.getObjectHandle().replaceKey("/Contents", QPDFObjectHandle::newStream(&q, ops_content(ops)));
}

static std::string shown(const Op& op) {
    std::string s;
    if (op.op == "Tj" || op.op == "'") s = op.args.at(0).getStringValue();
    else if (op.op == "\"") s = op.args.at(2).getStringValue();
    else if (op.op == "TJ")
        for (auto& e : op.args.at(0).getArrayAsVector()) if (e.isString()) s += e.getStringValue();
    return QUtil::win_ansi_to_utf8(s);
}
std::vector<TextItem> text_items(const std::vector<Op>& ops) {
    std::vector<TextItem> items;
    double lx = 0, ly = 0, x = 0, leading = 0, size = 12;
    int mode = 0;
    std::vector<int> modes;
    for (size_t i = 0; i < ops.size(); i++) {
        auto& o = ops[i];
        auto n = [&](size_t k) { return o.args.at(k).getNumericValue(); };
        if (o.op == "BT") lx = ly = x = 0;
        else if (o.op == "q") modes.push_back(mode);
        else if (o.op == "Q" && !modes.empty()) mode = modes.back(), modes.pop_back();
        else if (o.op == "Tr") mode = (int)n(0);
        else if (o.op == "Tf") size = n(1);
        else if (o.op == "TL") leading = n(0);
        else if (o.op == "Tm") x = lx = n(4), ly = n(5);
        else if (o.op == "Td" || o.op == "TD") {
            if (o.op == "TD") leading = -n(1);
            x = lx += n(0), ly += n(1);
        } else if (o.op == "T*" || o.op == "'" || o.op == "\"") x = lx, ly -= leading;
        if (o.op == "Tj" || o.op == "TJ" || o.op == "'" || o.op == "\"") {
            std::string s = shown(o);
            items.push_back({i, s, x, ly, size, mode == 3});
            x += s.size() * size * 0.5;
        }
    }
    return items;
}

QPDFObjectHandle pdf_string(const std::string& utf8_text) {
    std::string bytes;
    QUtil::utf8_to_win_ansi(utf8_text, bytes, '?');
    return QPDFObjectHandle::newString(bytes);
}
// Helvetica in the WinAnsiEncoding that pdf_string writes.
QPDFObjectHandle helvetica() {
    return QPDFObjectHandle::parse("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
}
void set_text(std::vector<Op>& ops, const TextItem& item, const std::string& utf8_text) {
    Op& o = ops[item.op];
    if (o.op == "TJ") o.args[0] = QPDFObjectHandle::newArray({pdf_string(utf8_text)});
    else o.args[o.op == "\"" ? 2 : 0] = pdf_string(utf8_text);
}

QPDFPageObjectHelper add_text_page(QPDF& q, const std::string& content) {
    auto page = QPDFObjectHandle::parse("<< /Type /Page /MediaBox [0 0 612 792] >>");
    page.replaceKey("/Resources", QPDFObjectHandle::parse("<< /Font << >> >>"));
    page.getKey("/Resources").getKey("/Font").replaceKey("/F1", q.makeIndirectObject(helvetica()));
    page.replaceKey("/Contents", QPDFObjectHandle::newStream(&q, content));
    QPDFPageObjectHelper helper(q.makeIndirectObject(page));
    QPDFPageDocumentHelper(q).addPage(helper, false);
    return helper;
}

std::string xml_escape(const std::string& s) {
    std::string out;
    for (char c : s) {
        switch (c) {
            case '&': out += "&amp;"; break;
            case '<': out += "&lt;"; break;
            case '>': out += "&gt;"; break;
            case '"': out += "&quot;"; break;
            default: out += c;
        }
    }
    return out;
}
std::string xml_unescape(std::string s) {
    static const std::map<std::string, std::string> ents = {{"lt", "<"}, {"gt", ">"}, {"quot", "\""}, {"apos", "'"}, {"amp", "&"}};
    std::string out;
    for (size_t p = 0, amp, semi; p < s.size(); p = semi + 1) {
        if ((amp = s.find('&', p)) == std::string::npos || (semi = s.find(';', amp)) == std::string::npos)
            return out + s.substr(p);
        std::string name = s.substr(amp + 1, semi - amp - 1);
        auto e = ents.find(name);
        out += s.substr(p, amp - p);
        if (e != ents.end()) out += e->second;
        else if (name.size() > 1 && name[0] == '#')
            out += QUtil::toUTF8(name[1] == 'x' ? std::stoul(name.substr(2), nullptr, 16) : std::stoul(name.substr(1)));
        else out += s.substr(amp, semi - amp + 1);
    }
    return out;
}

// Runs fn over each selected page's text, then writes back the pages whose text it changed.
template <class F> static void edit_text(QPDF& q, const std::string& pages, F fn) {
    int n = 0;
    for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
        if (!in_pages(pages, ++n)) continue;
        auto ops = page_ops(page);
        bool changed = false;
        int index = 0;
        for (auto& item : text_items(ops)) {
            std::string text = fn(n, ++index, item.text);
            if (text != item.text) set_text(ops, item, text), changed = true;
        }
        if (changed) set_page_ops(q, page, ops);
    }
}

API TRN_FindReplaceFindReplaceTextWithOptsObj(void* d, void* from, void* to, void* options) {
    TRY(std::string pattern = str(from), replacement = str(to);
        if (pattern.empty()) return;
        int mode = (int)opt_num(options, "MatchMode", 1);
        if (mode != 3) {
            std::string escaped;
            for (char c : pattern) {
                if (mode == 2 && c == '*') escaped += ".*?";
                else if (mode == 2 && c == '?') escaped += ".";
                else escaped += strchr("\\^$.|?*+()[]{}", c) ? std::string("\\") + c : std::string(1, c);
            }
            pattern = escaped;
        }
        if (opt_bool(options, "WholeWords", false)) pattern = "\\b(?:" + pattern + ")\\b";
        auto flags = std::regex::ECMAScript;
        if (!opt_bool(options, "MatchCase", false)) flags |= std::regex::icase;
        std::regex re;
        try { re = std::regex(pattern, flags); } catch (std::regex_error& e) { error("Bad pattern: " + str(from)); }
        if (mode != 3) replacement = std::regex_replace(replacement, std::regex("\\$"), "$$$$");
        edit_text(doc(d)->q, opt_text(options, "Pages", ""),
                  [&](int, int, const std::string& text) { return std::regex_replace(text, re, replacement); }));
}

// Sanitizing: what each option covers, found and removed in the catalog, pages and annotations.
static QPDFObjectHandle names_tree(QPDF& q, const char* name) {
    auto names = q.getRoot().getKey("/Names");
    return names.isDictionary() ? names.getKey(name) : QPDFObjectHandle::newNull();
}
static bool zero_size(QPDFObjectHandle annot) {
    auto r = annot.getKey("/Rect");
    if (!r.isRectangle()) return false;
    auto rect = r.getArrayAsRectangle();
    return rect.llx == rect.urx || rect.lly == rect.ury;
}
static bool has_hidden_text(QPDFPageObjectHelper& page) {
    for (auto& item : text_items(page_ops(page))) if (item.invisible) return true;
    return false;
}
static void for_fields(QPDFObjectHandle fields, const std::function<void(QPDFObjectHandle)>& fn) {
    if (!fields.isArray()) return;
    for (auto& f : fields.getArrayAsVector()) fn(f), for_fields(f.getKey("/Kids"), fn);
}

static const char* sanitize_keys[] = {"Actions", "Bookmarks", "HiddenLayers", "HiddenText", "Markups", "Metadata",
                                      "OccludedText", "EmbeddedContent", "SearchIndices", "FormData"};

static std::map<std::string, bool> sanitizable(QPDF& q) {
    std::map<std::string, bool> found;
    for (auto k : sanitize_keys) found[k] = false;
    auto root = q.getRoot();
    found["Actions"] = root.hasKey("/OpenAction") || root.hasKey("/AA") || !names_tree(q, "/JavaScript").isNull();
    found["Bookmarks"] = root.getKey("/Outlines").isDictionary() && root.getKey("/Outlines").hasKey("/First");
    found["HiddenLayers"] = root.hasKey("/OCProperties");
    found["Metadata"] = root.hasKey("/Metadata");
    found["EmbeddedContent"] = !names_tree(q, "/EmbeddedFiles").isNull();
    found["SearchIndices"] = root.getKey("/PieceInfo").isDictionary() && root.getKey("/PieceInfo").hasKey("/SearchIndex");
    for_fields(root.getKey("/AcroForm").getKey("/Fields"), [&](QPDFObjectHandle f) { found["FormData"] |= f.hasKey("/V"); });
    for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
        auto p = page.getObjectHandle();
        found["Actions"] |= p.hasKey("/AA");
        found["Metadata"] |= p.hasKey("/Metadata");
        found["HiddenText"] |= has_hidden_text(page);
        auto annots = p.getKey("/Annots");
        if (annots.isArray())
            for (auto& a : annots.getArrayAsVector()) {
                found["Actions"] |= a.hasKey("/A") || a.hasKey("/AA");
                found["Markups"] |= zero_size(a);
                found["EmbeddedContent"] |= a.getKey("/Subtype").isNameAndEquals("/FileAttachment");
            }
    }
    return found;
}

API TRN_SanitizerGetSanitizableContent(void* d, void** result) {
    TRY(std::string json = "{";
        for (auto& f : sanitizable(doc(d)->q)) json += (json.size() > 1 ? ", \"" : "\"") + f.first + "\": " + (f.second ? "true" : "false");
        *result = ustr(json + "}"));
}

API TRN_SanitizerSanitizeDocumentWithOptsObj(void* d, void* options) {
    TRY(QPDF& q = doc(d)->q;
        auto on = [&](const char* key) { return !options || opt_bool(options, key, false); };
        auto root = q.getRoot();
        auto names = root.getKey("/Names");
        if (on("Actions")) {
            root.removeKey("/OpenAction"), root.removeKey("/AA");
            if (names.isDictionary()) names.removeKey("/JavaScript");
        }
        if (on("Bookmarks")) root.removeKey("/Outlines");
        if (on("HiddenLayers")) root.removeKey("/OCProperties");
        if (on("Metadata")) root.removeKey("/Metadata"), q.getTrailer().removeKey("/Info");
        if (on("EmbeddedContent") && names.isDictionary()) names.removeKey("/EmbeddedFiles");
        if (on("SearchIndices") && root.getKey("/PieceInfo").isDictionary()) root.getKey("/PieceInfo").removeKey("/SearchIndex");
        if (on("FormData")) for_fields(root.getKey("/AcroForm").getKey("/Fields"), [](QPDFObjectHandle f) { f.removeKey("/V"); });
        for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
            auto p = page.getObjectHandle();
            if (on("Actions")) p.removeKey("/AA");
            if (on("Metadata")) p.removeKey("/Metadata");
            if (on("HiddenText") && has_hidden_text(page)) {
                auto ops = page_ops(page);
                auto items = text_items(ops);
                for (auto it = items.rbegin(); it != items.rend(); ++it)
                    if (it->invisible) ops.erase(ops.begin() + it->op);
                set_page_ops(q, page, ops);
            }
            auto annots = p.getKey("/Annots");
            if (!annots.isArray()) continue;
            auto kept = QPDFObjectHandle::newArray();
            for (auto& a : annots.getArrayAsVector()) {
                if (on("Actions")) a.removeKey("/A"), a.removeKey("/AA");
                if ((on("Markups") && zero_size(a)) ||
                    (on("EmbeddedContent") && a.getKey("/Subtype").isNameAndEquals("/FileAttachment")))
                    continue;
                kept.appendItem(a);
            }
            p.replaceKey("/Annots", kept);
        });
}

// XLIFF: one unit a text string, its id "p<page>_<order>".
static std::string extract_xliff(QPDF& q, void* options) {
    bool v2 = opt_num(options, "XLIFFVersion", 1) == 2;
    std::string lang = xml_escape(opt_text(options, "SourceLanguage", "en")), units;
    edit_text(q, opt_text(options, "Pages", ""), [&](int page, int index, const std::string& text) {
        std::string id = "p" + std::to_string(page) + "_" + std::to_string(index), src = xml_escape(text);
        units += v2 ? "      <unit id=\"" + id + "\"><segment><source>" + src + "</source></segment></unit>\n"
                    : "      <trans-unit id=\"" + id + "\"><source>" + src + "</source></trans-unit>\n";
        return text;
    });
    if (v2)
        return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xliff xmlns=\"urn:oasis:names:tc:xliff:document:2.0\" "
               "version=\"2.0\" srcLang=\"" + lang + "\">\n  <file id=\"f1\">\n" + units + "  </file>\n</xliff>\n";
    return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xliff xmlns=\"urn:oasis:names:tc:xliff:document:1.2\" "
           "version=\"1.2\">\n  <file original=\"document.pdf\" source-language=\"" + lang +
           "\" datatype=\"plaintext\">\n    <body>\n" + units + "    </body>\n  </file>\n</xliff>\n";
}
static void apply_xliff(QPDF& q, const std::string& xliff, void* options) {
    std::map<std::string, std::string> targets;
    std::regex unit("<(?:trans-unit|unit)\\s[^>]*id=\"([^\"]+)\"[^>]*>([\\s\\S]*?)</(?:trans-unit|unit)>");
    std::regex target("<target[^>]*>([\\s\\S]*?)</target>");
    for (std::sregex_iterator it(xliff.begin(), xliff.end(), unit), end; it != end; ++it) {
        std::smatch m;
        std::string body = (*it)[2];
        if (std::regex_search(body, m, target)) targets[(*it)[1]] = xml_unescape(m[1]);
    }
    if (xliff.find("<xliff") == std::string::npos) error("Not an XLIFF document");
    edit_text(q, opt_text(options, "Pages", ""), [&](int page, int index, const std::string& text) {
        auto t = targets.find("p" + std::to_string(page) + "_" + std::to_string(index));
        return t == targets.end() ? text : t->second;
    });
}
API TRN_TransPDFExtractXLIFFWithOptsObj(void* d, void* path, void* options) {
    TRY(write_file(str(path), extract_xliff(doc(d)->q, options)));
}
API TRN_TransPDFExtractXLIFFWithFilterWithOptsObj(void* d, void* filter, void* options) {
    TRY(write_filter(filter, extract_xliff(doc(d)->q, options)));
}
API TRN_TransPDFApplyXLIFFWithOptsObj(void* d, void* path, void* options) {
    TRY(apply_xliff(doc(d)->q, read_file(str(path)), options));
}
API TRN_TransPDFApplyXLIFFWithFilterWithOptsObj(void* d, void* filter, void* options) {
    TRY(apply_xliff(doc(d)->q, read_filter(filter), options));
}

// PDF/UA: the catalog entries and XMP that mark a document for PDF/UA part 1, and the tags.
// Each text object (BT ... ET) becomes /P marked content and a /P element under one /Document
// element, each page's elements reachable from its /StructParents through the /ParentTree.
static void tag_text(QPDF& q) {
    auto tree = q.makeIndirectObject(QPDFObjectHandle::parse("<< /Type /StructTreeRoot >>"));
    auto document = q.makeIndirectObject(QPDFObjectHandle::parse("<< /Type /StructElem /S /Document /K [] >>"));
    auto nums = QPDFObjectHandle::newArray();
    document.replaceKey("/P", tree);
    int n = 0;
    for (auto& page : QPDFPageDocumentHelper(q).getAllPages()) {
        std::vector<Op> ops;
        auto elements = QPDFObjectHandle::newArray();
        for (auto& o : page_ops(page)) {
            if (o.op == "BT") {
                auto mcid = QPDFObjectHandle::newInteger(elements.getArrayNItems());
                auto e = q.makeIndirectObject(QPDFObjectHandle::parse("<< /Type /StructElem /S /P >>"));
                e.replaceKey("/P", document), e.replaceKey("/Pg", page.getObjectHandle()), e.replaceKey("/K", mcid);
                elements.appendItem(e), document.getKey("/K").appendItem(e);
                ops.push_back({{QPDFObjectHandle::newName("/P"), QPDFObjectHandle::newDictionary({{"/MCID", mcid}})}, "BDC"});
            }
            ops.push_back(o);
            if (o.op == "ET") ops.push_back({{}, "EMC"});
        }
        page.getObjectHandle().replaceKey("/StructParents", QPDFObjectHandle::newInteger(n));
        nums.appendItem(QPDFObjectHandle::newInteger(n++)), nums.appendItem(elements);
        set_page_ops(q, page, ops);
    }
    tree.replaceKey("/K", document);
    tree.replaceKey("/ParentTree", q.makeIndirectObject(QPDFObjectHandle::newDictionary({{"/Nums", nums}})));
    tree.replaceKey("/ParentTreeNextKey", QPDFObjectHandle::newInteger(n));
    q.getRoot().replaceKey("/StructTreeRoot", tree);
}
struct Conformance {};
API TRN_PDFUAConformanceCreate(void** result) { TRY(*result = new Conformance); }
API TRN_PDFUAConformanceDestroy(Conformance* c) { TRY(delete c); }
API TRN_PDFUAConformanceAutoConvert(void*, void* src, void* dest, void*) {
    TRY(std::string src_path = str(src); QPDF q; q.setSuppressWarnings(true); q.processFile(src_path.c_str());
        auto root = q.getRoot();
        root.replaceKey("/MarkInfo", QPDFObjectHandle::parse("<< /Marked true >>"));
        if (!root.getKey("/Lang").isString()) root.replaceKey("/Lang", QPDFObjectHandle::newString("en-US"));
        if (!root.getKey("/ViewerPreferences").isDictionary()) root.replaceKey("/ViewerPreferences", QPDFObjectHandle::newDictionary());
        root.getKey("/ViewerPreferences").replaceKey("/DisplayDocTitle", QPDFObjectHandle::newBool(true));
        if (!root.getKey("/StructTreeRoot").isDictionary()) tag_text(q);
        auto trailer = q.getTrailer();
        if (!trailer.getKey("/Info").isDictionary()) trailer.replaceKey("/Info", q.makeIndirectObject(QPDFObjectHandle::newDictionary()));
        auto info = trailer.getKey("/Info");
        if (!info.getKey("/Title").isString()) {
            std::string name = src_path.substr(src_path.find_last_of('/') + 1);
            info.replaceKey("/Title", QPDFObjectHandle::newUnicodeString(name.substr(0, name.rfind('.'))));
        }
        std::string xmp =
            "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\n<x:xmpmeta xmlns:x=\"adobe:ns:meta/\">\n"
            "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">\n"
            "<rdf:Description rdf:about=\"\" xmlns:pdfuaid=\"http://www.aiim.org/pdfua/ns/id/\" "
            "xmlns:dc=\"http://purl.org/dc/elements/1.1/\">\n<pdfuaid:part>1</pdfuaid:part>\n"
            "<dc:title><rdf:Alt><rdf:li xml:lang=\"x-default\">" + xml_escape(info.getKey("/Title").getUTF8Value()) +
            "</rdf:li></rdf:Alt></dc:title>\n</rdf:Description>\n</rdf:RDF>\n</x:xmpmeta>\n<?xpacket end=\"w\"?>";
        auto meta = QPDFObjectHandle::newStream(&q, xmp);
        meta.getDict().replaceKey("/Type", QPDFObjectHandle::newName("/Metadata"));
        meta.getDict().replaceKey("/Subtype", QPDFObjectHandle::newName("/XML"));
        root.replaceKey("/Metadata", meta);
        save_doc(q, str(dest)));
}
