// Stands in for the engine's Office comparison on libzip and plain XML text work: the two
// documents' paragraphs (the text of their w:t runs) are diffed, and the output is the revised
// package whose body marks deleted paragraphs as w:del (with w:delText) and inserted ones as
// w:ins, their paragraph marks too. Leaves out run-level (word) differences, formatting changes,
// and the content between paragraphs such as table structure: the body is rebuilt as its
// paragraphs in order.
#include "engine.h"
#include <zip.h>
#include <ctime>

struct Compared { bool differences = false, original_tracked = false, revised_tracked = false; };

static std::string zip_entry(zip_t* z, const char* name) {
    zip_stat_t st;
    zip_file_t* f = zip_stat(z, name, 0, &st) == 0 ? zip_fopen(z, name, 0) : nullptr;
    if (!f) return "";
    std::string data(st.size, '\0');
    zip_fread(f, &data[0], st.size);
    zip_fclose(f);
    return data;
}
// The document.xml and core.xml of the DOCX package held in bytes.
static std::pair<std::string, std::string> read_docx(const std::string& bytes, const std::string& what) {
    zip_error_t err;
    zip_source_t* src = zip_source_buffer_create(bytes.data(), bytes.size(), 0, &err);
    zip_t* z = src ? zip_open_from_source(src, ZIP_RDONLY, &err) : nullptr;
    if (!z) { if (src) zip_source_free(src); error(what + " is not a DOCX file"); }
    auto parts = std::make_pair(zip_entry(z, "word/document.xml"), zip_entry(z, "docProps/core.xml"));
    zip_discard(z);
    if (parts.first.find("<w:body") == std::string::npos) error(what + " is not a DOCX file");
    return parts;
}

// Each element <tag ...>...</tag> or <tag .../> in xml, in order.
static std::vector<std::pair<size_t, size_t>> elements(const std::string& xml, const std::string& tag, size_t from = 0, size_t to = std::string::npos) {
    std::vector<std::pair<size_t, size_t>> found;
    to = std::min(to, xml.size());
    for (size_t p = xml.find("<" + tag, from); p < to; p = xml.find("<" + tag, p + 1)) {
        char next = xml[p + tag.size() + 1];
        if (next != ' ' && next != '>' && next != '/') continue;
        size_t open_end = xml.find('>', p);
        size_t end = xml[open_end - 1] == '/' ? open_end + 1 : xml.find("</" + tag + ">", open_end) + tag.size() + 3;
        found.push_back({p, end});
        p = end - 1;
    }
    return found;
}
// The text inside element e of xml (found by elements with tag); "" when e is self-closing.
static std::string inner(const std::string& xml, std::pair<size_t, size_t> e, const std::string& tag) {
    size_t open_end = xml.find('>', e.first);
    return xml[open_end - 1] == '/' ? "" : xml.substr(open_end + 1, e.second - open_end - tag.size() - 4);
}
static bool struck(const std::string& run) {
    size_t p = run.find("<w:strike");
    return p != std::string::npos && run.compare(p, 9 + 14, "<w:strike w:val=\"false\"") && run.compare(p, 9 + 10, "<w:strike w:val=\"0\"");
}
static std::string run_text(const std::string& run) {
    std::string text;
    for (auto& t : elements(run, "w:t")) text += xml_unescape(inner(run, t, "w:t"));
    return text;
}
static std::string para_text(const std::string& p, bool skip_struck) {
    std::string text;
    for (auto& r : elements(p, "w:r")) {
        std::string run = p.substr(r.first, r.second - r.first);
        if (!(skip_struck && struck(run))) text += run_text(run);
    }
    return text;
}

struct Marks { std::string attrs; int id = 1; };
// The open tag of a w:del or w:ins, with the next id and the author and date, left unclosed.
static std::string mark_tag(Marks& m, const char* tag) {
    return "<" + std::string(tag) + " w:id=\"" + std::to_string(m.id++) + "\"" + m.attrs;
}
static std::string mark(Marks& m, const char* tag, const std::string& inner) {
    return mark_tag(m, tag) + ">" + inner + "</" + tag + ">";
}
static std::string deleted_run(Marks& m, std::string run) {
    for (size_t p; (p = run.find("<w:t")) != std::string::npos && (run[p + 4] == ' ' || run[p + 4] == '>');) run.replace(p, 4, "<w:delText");
    for (size_t p; (p = run.find("</w:t>")) != std::string::npos;) run.replace(p, 6, "</w:delText>");
    return mark(m, "w:del", run);
}
// A revised paragraph, struck runs as w:del when asked, and its runs (w:del included) wrapped in
// w:ins when inserted.
static std::string revised_para(Marks& m, const std::string& p, bool inserted, bool struck_deleted) {
    std::string out;
    size_t last = 0;
    for (auto& r : elements(p, "w:r")) {
        std::string run = p.substr(r.first, r.second - r.first);
        out += p.substr(last, r.first - last);
        if (struck_deleted && struck(run)) run = deleted_run(m, run);
        out += inserted ? mark(m, "w:ins", run) : run;
        last = r.second;
    }
    return out + p.substr(last);
}
// The paragraph's w:pPr (its first child), or "".
static std::string ppr(const std::string& p) {
    size_t at = p.find('>') + 1;
    auto e = elements(p, "w:pPr", at, at + 1);
    return e.empty() ? "" : p.substr(at, e[0].second - at);
}
// The paragraph with its paragraph mark marked as tag (w:del or w:ins), first in its w:pPr's w:rPr.
static std::string mark_para(Marks& m, const char* tag, std::string p) {
    std::string mk = mark_tag(m, tag) + "/>", props = ppr(p);
    size_t at = p.find('>') + 1;
    p.erase(at, props.size());
    if (props.size() <= 8) props = "<w:pPr></w:pPr>";
    size_t end = std::min({props.find("<w:sectPr"), props.find("<w:pPrChange"), props.size() - 8});
    auto rpr = elements(props, "w:rPr", 0, end);
    size_t open_end = rpr.empty() ? 0 : props.find('>', rpr[0].first);
    if (rpr.empty()) props.insert(end, "<w:rPr>" + mk + "</w:rPr>");
    else if (props[open_end - 1] == '/') props.replace(open_end - 1, 2, ">" + mk + "</w:rPr>");
    else props.insert(open_end + 1, mk);
    return p.insert(at, props);
}

static std::string compare(const std::string& original, const std::string& revised, void* options, Compared& result) {
    auto orig = read_docx(original, "The original document");
    auto rev = read_docx(revised, "The revised document");
    bool struck_deleted = opt_bool(options, "TreatStruckoutTextAsDeleted", false);
    auto tracked = [](const std::string& xml) { return xml.find("<w:ins ") != std::string::npos || xml.find("<w:del ") != std::string::npos; };
    result.original_tracked = tracked(orig.first), result.revised_tracked = tracked(rev.first);

    std::vector<std::string> a, a_xml, b, b_xml;
    for (auto& e : elements(orig.first, "w:p")) a_xml.push_back(orig.first.substr(e.first, e.second - e.first)), a.push_back(para_text(a_xml.back(), struck_deleted));
    auto b_pos = elements(rev.first, "w:p");
    for (auto& e : b_pos) b_xml.push_back(rev.first.substr(e.first, e.second - e.first)), b.push_back(para_text(b_xml.back(), struck_deleted));

    std::string date = opt_text(options, "RevisedDate", "");
    if (date.empty()) {
        int mode = (int)opt_num(options, "DateMode", 0);
        if (mode == 0) {
            auto m = elements(rev.second, "dcterms:modified");
            if (!m.empty()) date = inner(rev.second, m[0], "dcterms:modified");
        } else if (mode == 1) {
            char buf[32];
            time_t now = time(nullptr);
            strftime(buf, sizeof buf, "%Y-%m-%dT%H:%M:%SZ", gmtime(&now));
            date = buf;
        }
    }
    std::string author = opt_text(options, "RevisedAuthor", "");
    Marks m{" w:author=\"" + xml_escape(author.empty() ? "Unknown" : author) + "\" w:date=\"" + xml_escape(date) + "\""};

    // Longest common subsequence of the paragraph texts.
    std::vector<std::vector<int>> lcs(a.size() + 1, std::vector<int>(b.size() + 1, 0));
    for (size_t i = a.size(); i-- > 0;)
        for (size_t j = b.size(); j-- > 0;) lcs[i][j] = a[i] == b[j] ? lcs[i + 1][j + 1] + 1 : std::max(lcs[i + 1][j], lcs[i][j + 1]);
    std::string body;
    size_t i = 0, j = 0;
    while (i < a.size() || j < b.size()) {
        if (i < a.size() && j < b.size() && a[i] == b[j]) {
            body += revised_para(m, b_xml[j++], false, struck_deleted), i++;
        } else if (i < a.size() && (j == b.size() || lcs[i + 1][j] >= lcs[i][j + 1])) {
            std::string run = deleted_run(m, "<w:r><w:t xml:space=\"preserve\">" + xml_escape(a[i]) + "</w:t></w:r>");
            body += mark_para(m, "w:del", "<w:p>" + ppr(a_xml[i++]) + run + "</w:p>");
        } else {
            body += mark_para(m, "w:ins", revised_para(m, b_xml[j++], true, struck_deleted));
        }
    }
    result.differences = m.id > 1;
    std::string xml = rev.first;
    size_t start = b_pos.empty() ? xml.find('>', xml.find("<w:body")) + 1 : b_pos.front().first;
    size_t end = b_pos.empty() ? start : b_pos.back().second;
    return xml.substr(0, start) + body + xml.substr(end);
}

// The revised package with its document.xml replaced.
static std::string package(const std::string& revised, const std::string& document) {
    return through_temp_file([&](const char* tmp) {
        write_file(tmp, revised);
        int err = 0;
        zip_t* z = zip_open(tmp, 0, &err);
        zip_source_t* src = z ? zip_source_buffer(z, document.data(), document.size(), 0) : nullptr;
        if (!src || zip_file_add(z, "word/document.xml", src, ZIP_FL_OVERWRITE) < 0 || zip_close(z) < 0) error("Cannot write the output document");
    });
}

API NORTEZO_DOCXCompareCompare(void* original, void* revised, void* output, void* options, void** result) {
    TRY(auto r = std::make_unique<Compared>(); std::string rev = read_file(str(revised));
        write_file(str(output), package(rev, compare(read_file(str(original)), rev, options, *r))); *result = r.release());
}
API NORTEZO_DOCXCompareCompareWithFilter(void* original, void* revised, void* output, void* options, void** result) {
    TRY(auto r = std::make_unique<Compared>(); std::string rev = read_filter(revised);
        write_filter(output, package(rev, compare(read_filter(original), rev, options, *r))); *result = r.release());
}
API NORTEZO_DOCXCompareResultDifferencesDetected(Compared* r, bool* v) { TRY(*v = r->differences); }
API NORTEZO_DOCXCompareResultOriginalContainsTrackedChanges(Compared* r, bool* v) { TRY(*v = r->original_tracked); }
API NORTEZO_DOCXCompareResultRevisedContainsTrackedChanges(Compared* r, bool* v) { TRY(*v = r->revised_tracked); }
API NORTEZO_DOCXCompareResultDestroy(Compared* r) { TRY(delete r); }
