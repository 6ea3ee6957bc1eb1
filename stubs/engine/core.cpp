// Stands in for the engine's core: errors, UTF-16 strings, vectors, options dictionaries (built
// from JSON with qpdf's JSON parser) and file filters. Leaves out every other kind of filter.
#include "engine.h"
#include <qpdf/JSON.hh>
#include <codecvt>
#include <cstring>
#include <filesystem>
#include <locale>
#include <unistd.h>

const char* fail(const std::string& message) {
    static thread_local std::string last;
    last = message;
    return last.c_str();
}

std::string utf8(const std::u16string& s) {
    return std::wstring_convert<std::codecvt_utf8_utf16<char16_t>, char16_t>().to_bytes(s);
}
std::u16string utf16(const std::string& s) {
    return std::wstring_convert<std::codecvt_utf8_utf16<char16_t>, char16_t>().from_bytes(s);
}
std::string str(void* u) { return u ? utf8(static_cast<UStr*>(u)->s) : std::string(); }
void* ustr(const std::string& s) { return new UStr{utf16(s)}; }

API TRN_UStringCreateFromUnicode(const char16_t* chars, int length, void** result) {
    TRY(*result = new UStr{std::u16string(chars, length)});
}
API TRN_UStringGetBuffer(void* u, const char16_t** buffer, int* length) {
    TRY(auto s = static_cast<UStr*>(u); *buffer = s->s.data(); *length = (int)s->s.size());
}
API TRN_UStringDestroy(void* u) { TRY(delete static_cast<UStr*>(u)); }

void* bytes_vec(const std::string& bytes, bool byte_ptrs) {
    auto v = new Vec;
    v->byte_ptrs = byte_ptrs;
    v->bytes.assign(bytes.begin(), bytes.end());
    return v;
}
void* vals_vec(const std::vector<intptr_t>& vals) {
    auto v = new Vec;
    v->vals = vals;
    return v;
}
static size_t vec_size(Vec* v) { return v->vals.empty() ? v->bytes.size() : v->vals.size(); }

API TRN_VectorGetSize(Vec* v, intptr_t* size) { TRY(*size = vec_size(v)); }
API TRN_VectorGetAt(Vec* v, intptr_t i, intptr_t* result) {
    TRY(if (i < 0 || (size_t)i >= vec_size(v)) error("Vector index out of range");
        *result = v->byte_ptrs ? (intptr_t)&v->bytes[i] : v->vals.empty() ? v->bytes[i] : v->vals[i]);
}
API TRN_VectorGetData(Vec* v, const uint8_t** data) { TRY(*data = v->bytes.data()); }
API TRN_VectorDestroyKeepContents(Vec* v) { TRY(delete v); }
API NORTEZO_VectorGetSize(Vec* v, intptr_t* size) { return TRN_VectorGetSize(v, size); }
API NORTEZO_VectorGetData(Vec* v, const uint8_t** data) { return TRN_VectorGetData(v, data); }
API NORTEZO_VectorDestroyKeepContents(Vec* v) { return TRN_VectorDestroyKeepContents(v); }

static Obj from_json(const JSON& j) {
    Obj o;
    std::string s;
    if (j.isDictionary()) {
        o.t = Obj::Dict;
        j.forEachDictItem([&](std::string const& k, JSON v) { o.d[k] = from_json(v); });
    } else if (j.isArray()) {
        o.t = Obj::Arr;
        j.forEachArrayItem([&](JSON v) { o.a.push_back(from_json(v)); });
    } else if (j.getString(s)) {
        o.t = Obj::Str, o.s = s;
    } else if (j.getNumber(s)) {
        o.t = Obj::Num, o.n = std::stod(s);
    } else if (j.getBool(o.b)) {
        o.t = Obj::Bool;
    }
    return o;
}

Obj parse_json(const std::string& json) {
    try {
        return from_json(JSON::parse(json));
    } catch (std::exception& e) {
        error(std::string("Malformed JSON: ") + e.what());
    }
}

static Obj* dict(void* o) {
    auto d = static_cast<Obj*>(o);
    if (d->t != Obj::Dict) error("Not a dictionary");
    return d;
}

API TRN_ObjCreateDict(void** result) { TRY(auto o = new Obj; o->t = Obj::Dict; *result = o); }
API TRN_ObjCreateFromJson(void* json, void** result) {
    TRY(Obj o = parse_json(str(json)); if (o.t != Obj::Dict) error("The JSON is not an object");
        *result = new Obj(o));
}
API TRN_ObjDestroy(Obj* o) { TRY(delete o); }
API TRN_ObjFindObj(void* o, const char* key, void** result) {
    TRY(auto d = dict(o); auto it = d->d.find(key); *result = it == d->d.end() ? nullptr : &it->second);
}
API TRN_ObjIsNull(Obj* o, bool* result) { TRY(*result = o->t == Obj::Null); }
API TRN_ObjGetNumber(Obj* o, double* result) {
    TRY(if (o->t != Obj::Num) error("Not a number"); *result = o->n);
}
API TRN_ObjGetBool(Obj* o, bool* result) {
    TRY(if (o->t != Obj::Bool) error("Not a bool"); *result = o->b);
}
API TRN_ObjGetAsPDFText(Obj* o, void** result) {
    TRY(if (o->t != Obj::Str) error("Not text"); *result = ustr(o->s));
}
API TRN_ObjPutBool(void* o, const char* key, bool value) {
    TRY(Obj& v = dict(o)->d[key]; v = Obj(); v.t = Obj::Bool; v.b = value);
}
API TRN_ObjPutNumber(void* o, const char* key, double value) {
    TRY(Obj& v = dict(o)->d[key]; v = Obj(); v.t = Obj::Num; v.n = value);
}
API TRN_ObjPutText(void* o, const char* key, void* value) {
    TRY(Obj& v = dict(o)->d[key]; v = Obj(); v.t = Obj::Str; v.s = str(value));
}
API TRN_ObjPutRectsAt(void* o, const char* key, int index, const double* coords, int count) {
    TRY(if (index < 0) error("Negative index");
        Obj& arr = dict(o)->d[key];
        if (arr.t != Obj::Arr) arr = Obj(), arr.t = Obj::Arr;
        if ((int)arr.a.size() <= index) arr.a.resize(index + 1);
        Obj& rects = arr.a[index];
        rects = Obj(), rects.t = Obj::Arr;
        for (int i = 0; i + 3 < count; i += 4) {
            Obj rect; rect.t = Obj::Arr;
            for (int k = 0; k < 4; k++) { Obj n; n.t = Obj::Num; n.n = coords[i + k]; rect.a.push_back(n); }
            rects.a.push_back(rect);
        });
}

const Obj* opt(void* options, const char* key) {
    if (!options) return nullptr;
    auto d = static_cast<Obj*>(options);
    auto it = d->d.find(key);
    return it == d->d.end() || it->second.t == Obj::Null ? nullptr : &it->second;
}
double opt_num(void* o, const char* key, double def) { auto v = opt(o, key); return v && v->t == Obj::Num ? v->n : def; }
bool opt_bool(void* o, const char* key, bool def) { auto v = opt(o, key); return v && v->t == Obj::Bool ? v->b : def; }
std::string opt_text(void* o, const char* key, const std::string& def) {
    auto v = opt(o, key);
    return v && v->t == Obj::Str ? v->s : def;
}

API TRN_FilterCreateStdFile(void* path, int mode, void** result) {
    TRY(std::string p = str(path); FILE* f = fopen(p.c_str(), mode == 1 ? "wb" : "rb");
        if (!f) error("Cannot open " + p);
        *result = new Filter{f, mode == 1});
}
API TRN_FilterDestroy(Filter* f) { TRY(if (f->f) fclose(f->f); delete f); }

std::string read_filter(void* filter) {
    auto f = static_cast<Filter*>(filter);
    if (!f || f->write) error("The filter is not open for reading");
    std::string data;
    char buf[65536];
    size_t n;
    while ((n = fread(buf, 1, sizeof buf, f->f)) > 0) data.append(buf, n);
    return data;
}
void write_filter(void* filter, const std::string& data) {
    auto f = static_cast<Filter*>(filter);
    if (!f || !f->write) error("The filter is not open for writing");
    if (fwrite(data.data(), 1, data.size(), f->f) != data.size() || fflush(f->f)) error("Write failed");
}
std::string read_file(const std::string& path) {
    FILE* f = fopen(path.c_str(), "rb");
    if (!f) error("Cannot open " + path);
    Filter filter{f, false};
    std::string data = read_filter(&filter);
    fclose(f);
    return data;
}
void write_file(const std::string& path, const std::string& data) {
    FILE* f = fopen(path.c_str(), "wb");
    if (!f) error("Cannot write " + path);
    Filter filter{f, true};
    try { write_filter(&filter, data); } catch (...) { fclose(f); throw; }
    fclose(f);
}

std::string through_temp_file(const std::function<void(const char* path)>& fill) {
    std::string tmp = (std::filesystem::temp_directory_path() / "trn-XXXXXX").string();
    int fd = mkstemp(&tmp[0]);
    if (fd < 0) error("No temporary file");
    close(fd);
    std::string data;
    try {
        fill(tmp.c_str());
        data = read_file(tmp);
    } catch (...) {
        unlink(tmp.c_str());
        throw;
    }
    unlink(tmp.c_str());
    return data;
}

bool in_pages(const std::string& pages, int page) {
    if (pages.find_first_not_of(" ,") == std::string::npos) return true;
    size_t i = 0;
    while (i < pages.size()) {
        size_t end = pages.find(',', i);
        std::string part = pages.substr(i, end == std::string::npos ? std::string::npos : end - i);
        size_t dash = part.find('-');
        try {
            int lo = std::stoi(part.substr(0, dash));
            int hi = dash == std::string::npos ? lo : std::stoi(part.substr(dash + 1));
            if (page >= lo && page <= hi) return true;
        } catch (std::invalid_argument&) {
            error("Bad page range: " + pages);
        }
        if (end == std::string::npos) break;
        i = end + 1;
    }
    return false;
}
